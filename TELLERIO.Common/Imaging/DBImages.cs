/*
 * Converts between JPEG byte arrays, image files, GDI+ bitmaps and WPF image sources, substituting
 * the embedded empty image when decoding fails. File reads go through ReadFromJPEGFile, whose
 * size-limited overload keeps halving an oversized image and saving it as a quality-80 JPEG beside
 * the original until it fits. Several methods swallow or log failures through Log and return null,
 * false or the placeholder instead of throwing.
 */
namespace TELLERIO.Common.Imaging
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using static TELLERIO.Common.Definitions.Enums;
    using TELLERIO.Common.Tools;

    public static class DBImages
    {
        /// <summary>
        /// These properties hand out bitmaps embedded in Resource1; m_EmptyImage is the fallback
        /// picture for failed decoding.
        /// </summary>
        public static Bitmap m_EmptyImage
        {
            get { return Resource1.ImageEmpty; }
        }
        public static Bitmap m_CriticalError
        {
            get { return Resource1.CriticalError; }
        }
        public static Bitmap m_OK
        {
            get { return Resource1.OK; }
        }
        public static Bitmap m_Warning
        {
            get { return Resource1.Warning; }
        }
        
        public static Bitmap CreateFromJpegField(byte[] oJPEG)
        {
            Bitmap bmp = null;
            MemoryStream stImg = null;

            try
            {
                // The stream is left open because a GDI+ Bitmap built from a stream reads from it
                // for the bitmap's lifetime. Any failure, including null or non-image bytes,
                // yields the empty placeholder.
                stImg = new MemoryStream(oJPEG);
                bmp = new Bitmap(stImg);
            }
            catch
            {
                bmp = DBImages.m_EmptyImage;
            }

            return (bmp);
        }


        public static byte[] GetJPEGBytes(Bitmap bmp)
        {
            MemoryStream imgStream = new MemoryStream();
            // Uses the encoder's default JPEG quality; ToArray copies only the written bytes.
            bmp.Save(imgStream, System.Drawing.Imaging.ImageFormat.Jpeg);

            return (imgStream.ToArray());
        }


        /// <summary>
        /// This method creates a new file including path
        /// </summary>
        /// <param name="oJPEG"></param>
        /// <param name="strFilePath"></param>
        /// <returns></returns>
        public static bool WriteToJPEG(byte[] oJPEG, string strFilePath)
        {
            // This method creates a new file including path
            try
            {
                // File.Create replaces any existing file at the path; a missing directory or
                // denied access ends in the catch below.
                using (FileStream oStreamFile = File.Create(strFilePath, oJPEG.Length))
                {
                    oStreamFile.Write(oJPEG, 0, oJPEG.Length);
                    oStreamFile.Flush();
                    oStreamFile.Close();
                }
            }
            catch (Exception ex)
            {
                Log.Write("Imaging.WriteToJPEG", enLogLevel.L01_Errors, ex.Message);
                Log.Write("Imaging.WriteToJPEG", enLogLevel.L01_Errors, strFilePath);
                return false;
            }
            return true;
        }

        public static Bitmap GetFromJPEGFile(string FilePath)
        {
            Bitmap bmp = null;

            // Null means the file is missing or unreadable; the empty placeholder means its bytes
            // did not decode.
            byte[] bIM = ReadFromJPEGFile(FilePath);
            if (bIM != null)
            {
                bmp = CreateFromJpegField(bIM);
            }

            return (bmp);
        }

        public static byte[] ReadFromJPEGFile(string FilePath)
        {
            byte[] bIM = null;
            try
            {
                // Exceptions while reading are swallowed, so a failure to open returns null.
                if (File.Exists(FilePath) == false)
                    return (null);

                using (System.IO.Stream oStreamFile = System.IO.File.OpenRead(FilePath))
                {
                    bIM = new byte[oStreamFile.Length];
                    oStreamFile.Read(bIM, 0, (int)oStreamFile.Length);
                }
            }
            catch
            {
            }
            return bIM;
        }

        public static byte[] ReadFromJPEGFile(string FilePath, int MaxSize)
        {
            byte[] bIM = null;
            Stream oStreamFile;
            int NewLength = 0;
            int i = 1;// For File
            try
            {
                if (File.Exists(FilePath) == false)
                    return (null);

                // Each pass reads the current file whole; if it exceeds MaxSize bytes, the image
                // is halved in both dimensions with integer division and saved as
                // NeuKodiert_<i>.jpg in the same directory, replacing any older copy, and the next
                // pass reads that copy. Example: a 4000×3000 photo becomes NeuKodiert_1.jpg at
                // 2000×1500, then NeuKodiert_2.jpg at 1000×750 if still too large. The returned
                // bytes are those of the last file read; the original is left as is.
                do
                {
                    using (oStreamFile = System.IO.File.OpenRead(FilePath))
                    {
                        bIM = new byte[oStreamFile.Length];
                        oStreamFile.Read(bIM, 0, (int)oStreamFile.Length);
                    }

                    NewLength = bIM.Length;
                    if (NewLength > MaxSize)
                    {
                        System.Drawing.Bitmap image = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(FilePath);//Load Image
                        //Resize To Half image W 50% H 50%
                        System.Drawing.Size size = new System.Drawing.Size(image.Width / 2, image.Height / 2);
                        System.Drawing.Bitmap newImage = new System.Drawing.Bitmap(image, size);

                        //Create new File
                        System.IO.FileInfo f = new System.IO.FileInfo(FilePath); 
                        string fPath = f.DirectoryName;
                        string sfPath = Path.Combine(fPath, string.Format("NeuKodiert_{0}.jpg", i));
                        if (File.Exists(sfPath))
                        {
                            File.Delete(sfPath);
                        }
                        SaveJPGWithCompressionSetting(newImage, sfPath, 80);
                        newImage.Dispose();
                        image.Dispose();

                        i++;
                        FilePath = sfPath;
                    }
                } while (NewLength > MaxSize);
            }
            catch
            {
            }
            return bIM;
        }
        ///<summary>
        /// Get Encoder
        ///</summary>
        public static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            // Returns the first installed encoder whose MIME type matches exactly, or null.
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }
        /// <summary>
        /// Save JPG with Compression Setting
        /// </summary>
        public static void SaveJPGWithCompressionSetting(System.Drawing.Image image, string szFileName, long lCompression)
        {
            EncoderParameters eps = new EncoderParameters(1);
            // For JPEG the Quality parameter runs from 0 to 100, higher meaning less compression,
            // so lCompression is really a quality value.
            eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, lCompression);
            ImageCodecInfo ici = GetEncoderInfo("image/jpeg");
            image.Save(szFileName, ici, eps);
        }


        public static BitmapImage BitmapImageFromJpegBytes(byte[] jpeg)
        {
            BitmapImage img = new BitmapImage();
            MemoryStream stream = new MemoryStream(jpeg);
            try
            {
                img.BeginInit();
                img.StreamSource = stream;
                img.EndInit();

                return (img);
            }
            catch (Exception ex)
            {
                Log.WriteExc("BitmapImageFromJpegBytes", ex);
                Log.Write("BitmapImageFromJpegBytes", enLogLevel.L01_Errors, string.Format("Filesize = {0} Bytes", jpeg.Length));
                // After logging the error and byte count, the method calls itself with the empty
                // placeholder re-encoded as JPEG.
                img = BitmapImageFromJpegBytes(GetJPEGBytes(m_EmptyImage));
            }

            return (img);
        }

        public static ImageSource BitmapImageFromBitmap(Bitmap bmp)
        {
            if (bmp == null)
                return (null);

            using (var memory = new MemoryStream())
            {
                // BitmapCacheOption.OnLoad makes the decoder read all pixels at once, so the frame
                // stays usable after the using block disposes the stream.
                bmp.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                memory.Position = 0;

                return new BmpBitmapDecoder(memory, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
            }
        }
    }
}
