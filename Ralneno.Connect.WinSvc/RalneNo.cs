/*
 * Drives one network camera. In the normal mode a background loop fetches JPEG frames over HTTP at
 * the configured frame rate and raises OnSerialPic for each frame, including failed ones. A second
 * loop polls the camera's digital input for presence-loop and barrier changes. When
 * rsGlobalSettings.ArhType is VEGA, the VRC receiver and library callbacks replace both loops.
 * SetConfig builds the CamState and calls Init, which starts the loops; ShutDown sets the flags
 * that end them. All state lives in m_Cfg and the last-known state fields, which the loops,
 * thread-pool work items and event handlers read and write. Barrier, presence and car-passage
 * changes are reported to LprService, and SavePic stores images with a database row and CSV
 * records.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TELLERIO.Common.Imaging;
using TELLERIO.Common.CommonInterfaces;
using TELLERIO.Common.Tools;

using TELLERIO.Common;
using static TELLERIO.Common.Definitions.Enums;
using TELLERIO.AzureApi;
using Ralneno.Connect.Ralvinex;

namespace Ralneno.Connect
{
	public class RalneNo
	{
		public delegate void delCameraState(RalneNo p);
		public delegate void delPicReceived(RalneNo ralneno);
		/// <summary>
		/// Raised only from FireOnCameraState, which runs only on an online/offline transition in
		/// the KameraOnline setter.
		/// </summary>
		public event delCameraState OnCameraState;
		private static string _DirExport;
		private static string _DirExportHistory;

		/// <summary>
		/// Computed from CheckDatabase.DataDir on first access, created if missing, then cached for
		/// the process lifetime, so a later change of DataDir is not picked up.
		/// </summary>
		public static string DirExport
		{
			get
			{
				if (null == _DirExport)
				{
					_DirExport = CheckDatabase.DataDir + "\\Export";
					if (!Directory.Exists(_DirExport)) Directory.CreateDirectory(_DirExport);
				}
				return _DirExport;
			}
		}

		/// <summary>
		/// Nested under DirExport; resolving it also forces DirExport to be resolved and created.
		/// </summary>
		public static string DirExportHistory
		{
			get
			{
				if (null == _DirExportHistory)
				{
					_DirExportHistory = DirExport + "\\History";
					if (!Directory.Exists(_DirExportHistory)) Directory.CreateDirectory(_DirExportHistory);
				}
				return _DirExportHistory;
			}
		}


		/// <summary>
		/// Each record is "camera&lt;TAB&gt;VRN&lt;TAB&gt;dd.MM.yyyy HH:mm:ss" in UTF-16.
		/// Kennzeichen.csv is recreated so it holds only the latest record, while the daily
		/// yyyy-MM-dd.csv in History is appended.
		/// </summary>
		public void CreateCsvRecord(string KameraName, string Vrn)
		{
			DateTime date = DateTime.Now;
			string csvRecord = $"{KameraName}\t{Vrn}\t{date:dd.MM.yyyy HH:mm:ss}";

			StreamWriter swDate = null; //  yyyy-mm-dd.csv
			StreamWriter swCurrent = null; //  Kennzeichen.csv

			try
			{
				// The old file is renamed to .del before deletion. If either step throws, only
				// this block is skipped and the history append below still runs.
				string fileName = $"{DirExport}\\Kennzeichen.csv";
				if (File.Exists(fileName))
				{
					string fileNameDel = fileName + ".del";
					File.Move(fileName, fileNameDel);
					File.Delete(fileNameDel);
				}

				swCurrent = new StreamWriter(fileName, false, Encoding.Unicode);
				swCurrent.WriteLine(csvRecord);
			}
			catch (Exception ex) { Log.WriteExc(Log.GetCurrentMethod(this), ex); }

			try
			{
				// Parkevent
				string f2 = $"{date.Year:D04}-{date.Month:D02}-{date.Day:D02}.csv";
				swDate = new StreamWriter($"{DirExportHistory}\\{f2}", true, Encoding.Unicode);
				swDate.WriteLine(csvRecord);
			}
			catch (Exception ex) { Log.WriteExc(Log.GetCurrentMethod(this), ex); }

			// Disposal happens after both blocks so a writer is closed even when its WriteLine
			// threw; each writer is flushed only here.
			if (swDate != null) swDate.Dispose();
			if (swCurrent != null) swCurrent.Dispose();
		}

		/// <summary>
		/// SetConfig replaces this object as a whole, so code holding an old reference keeps
		/// reading the previous camera settings.
		/// </summary>
		private CamState cfg;
		public CamState m_Cfg
		{
			get { return cfg; }
			set { cfg = value; }
		}

		/// <summary>
		/// Copies the current online flag into ConnectionState just before raising. With no
		/// subscriber nothing happens, and ConnectionState is then not updated either.
		/// </summary>
		private void FireOnCameraState(RalneNo p)
		{
			if (OnCameraState == null) return;
			m_Cfg.ConnectionState = kameraOnline;
			OnCameraState(p);
		}

		public event TELLERIO.Common.CommonInterfaces.delAnprReady OnSerialPic;

		/// <summary>
		/// Serialises OnSerialPic handlers so frames from this instance are delivered one at a time
		/// through FireOnSerialPic.
		/// </summary>
		private object oLockerFSP = new object();

		/// <summary>
		/// startMeasure and Counter form the fps measurement window and are reset together on every
		/// failure and on every FrameRate change.
		/// </summary>
		DateTime startMeasure = DateTime.Now;
		bool IsFirst = true;

		/// <summary>
		/// The result's number, name and image come from p, but the motion sensitivity comes from
		/// this instance; a null JpgImg is passed through as is.
		/// </summary>
		private void FireOnSerialPic(RalneNo p)
		{
			if (OnSerialPic == null) return;
			lock (oLockerFSP)
			{
				var result = new ANPR_RESULT_STRUCT(p.m_Cfg.Number, p.m_Cfg.Name, p.m_Cfg.JpgImg);
				result.MotionSensitivity = this.m_Cfg.C_MDSensitivity;
				OnSerialPic(result);
			}
		}

		private Task GrabberTask;
		private Task GpioTask;

		private double Counter;
		bool bShutDown;
		/// <summary>
		/// Holds 0 (offline) or 1 (online) and starts at 0, so the first successful frame counts as
		/// a 0→1 transition.
		/// </summary>
		int kameraOnline;
		public int KameraOnline
		{ get => kameraOnline;
			// Only the 1→0 and 0→1 transitions store the value, log and raise OnCameraState.
			// Assigning the current value, or any other number, is ignored, so repeated failures
			// log once.
			set
			{
				if (kameraOnline == 1 && value == 0)
				{
					kameraOnline = value;
					string message = $"{m_Cfg.Name} an <{m_Cfg.C_IpAddress}> antwortet nicht!!";
					Log.Write("RalneNo.KameraOnline", enLogLevel.ERROR, message);
					FireOnCameraState(this);
				}
				if (kameraOnline == 0 && value == 1)
				{
					kameraOnline = value;
					string message = $"{m_Cfg.Name} an <{m_Cfg.C_IpAddress}> erfolgreich gestartet.";
					Log.Write("RalneNo.KameraOnline", enLogLevel.WARNING, message);
					FireOnCameraState(this);
				}
			}
		}

		public RalneNo()
		{
			// Gives m_Cfg a default CamState so members that read it work before SetConfig is
			// called.
			m_Cfg = new CamState();
		}

		/// <summary>
		/// SaveSequence survives reconfiguration. Without a barrier input (C_InBarrier 0) the
		/// barrier is set to Closed, because nothing will ever report it. Images go to &lt;exe
		/// directory&gt;\Images\&lt;camera name&gt;.
		/// </summary>
		public void SetConfig(Cameras cam)
		{
			bool bSaveSequ = false;

			if (m_Cfg != null)
			{
				bSaveSequ = m_Cfg.SaveSequence;
			}

			m_Cfg = new CamState(cam);
			if (m_Cfg.C_InBarrier == 0) m_Cfg.Barrier = enBarrierState.Closed;
			m_Cfg.SaveSequence = bSaveSequ;

			FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
			dirPictures = string.Format("{0}\\Images\\{1}", fi.DirectoryName, m_Cfg.Name);
			if (!Directory.Exists(dirPictures))
				Directory.CreateDirectory(dirPictures);
			// Called on every SetConfig; the SemaPageAsync and bRuns guards in Init and InitVega
			// keep a second call from starting another grabber.
			Init();
		}

		public string dirPictures;
		/// <summary>
		/// Day of month of the last saved image; 0 at start, so the first SavePic always computes
		/// actDir.
		/// </summary>
		private int LastDay;
		private string actDir;
		public string LastImgFile = "";

		/// <summary>
		/// For VEGA, only the VRC path starts. Otherwise DigitIoOn starts GPIO polling when an
		/// input is configured, the frame loop starts unless it already runs, and the brightness
		/// target is read once.
		/// </summary>
		public void Init()
		{
			if (rsGlobalSettings.ArhType == enARHplugin.VEGA)
			{
				InitVega();
				return;
			}
			DigitIoOn = true;
			if (!SemaPageAsync)
			{
				GrabberTask = new Task(() => DownloadPageAsync());
				GrabberTask.Start();
			}

			var task = new Task(GetBrightnessTarget, null);
			task.Start();
		}

		public void ShutDown()
		{
			// Clearing DigitIoOn ends the GPIO poll loop at its next pass, and bShutDown ends both
			// the HTTP frame loop and the VRC grabber loop.
			DigitIoOn = false;
			bShutDown = true;
			if (rsGlobalSettings.ArhType == enARHplugin.VEGA)
			{
				ShutdownVega();
				return;
			}
		}

		/// <summary>
		/// The file is &lt;dirPictures&gt;\yyyy-MM-dd\HH_mm_ss_&lt;LastVrn&gt;.jpg, with "??"
		/// replaced, so an unread plate at 14:05:09 gives 14_05_09_NOT_READ.jpg. The database row
		/// gets the path relative to the Images folder.
		/// </summary>
		public bool SavePic(byte[] rawJpeg)
		{
			DateTime dt = DateTime.Now;
			bool bSaved = false;
			try
			{
				string fn;
				//Bilddateien pro Kamera
				string subDir1 = m_Cfg.Name;
				string subDir2 = $"{dt.Year:D04}-{dt.Month:D02}-{dt.Day:D02}";
				fn = $"{dt.Hour:D02}_{dt.Minute:D02}_{dt.Second:D02}_{m_Cfg.LastVrn}.jpg".Replace("??", "NOT_READ");
				// actDir is recomputed only when the day of month changes.
				if (LastDay != dt.Day)
				{
					LastDay = dt.Day;
					actDir = $"{dirPictures}\\{subDir2}";
					if (!Directory.Exists(actDir)) Directory.CreateDirectory(actDir);
				}
				LastImgFile = $"{actDir}\\{fn}";
				DBImages.WriteToJPEG(rawJpeg, LastImgFile);
				_PC_Images oImg = new _PC_Images();
				oImg.I_Camera = m_Cfg.Number;
				oImg.I_Date = dt;
				oImg.I_ImagePath = $"{subDir1}\\{subDir2}\\{fn}";
				oImg.I_VRN = m_Cfg.LastVrn;
				LprService._Instance.SaveImages(oImg);
				// True only when both the JPEG write and the database save succeed; the CSV record
				// below is written in either case.
				bSaved = true;
			}
			catch (Exception ex) { Log.WriteExc(Log.GetCurrentMethod(this), ex); }
			CreateCsvRecord(m_Cfg.Name, m_Cfg.LastVrn);
			return bSaved;
		}

		public static string UriBuilder(string ip, string Group, string Module, string Params)
		{
			return $"http://{ip}/{Group}/{Module}?{Params}";
		}

		public static string UriBuilder(string ip, string Group)
		{
			return $"http://{ip}/{Group}";
		}

		/// <summary> </summary>
		/// <param name="Resp">Response aus der Kamera</param>
		/// <param name="dic">Result aus Zeile</param>
		/// <returns> true: Array enthält Wert</returns>
		public static bool Analyse(string Resp, ref Dictionary<string, string> dic)
		{
			// Splitting on both '\r' and '\n' turns CRLF into empty entries, which the '=' check
			// skips. A line becomes an entry only with exactly one '=', and later duplicate keys
			// overwrite earlier ones. For "gpin=1\r\nx" the dictionary is {gpin: 1} and the result
			// is true. dic is cleared first, so it never keeps entries from a previous call.
			string[] zeilen = Resp.Split("\r\n".ToCharArray());
			dic.Clear();
			if (zeilen.Count() > 0)
			{
				foreach (string z in zeilen)
				{
					string[] tmp = z.Split(new char[] { '=' });
					if (tmp.Count() == 2)
					{
						dic[tmp[0]] = tmp[1];
					}
				}
			}
			return dic.Count > 0;
		}

		public static bool ValidateIP(string ip)
		{
			if (ip.Length < 7)
			{
				return false;
			}
			string[] octets = ip.Split(new char[] { '.' });
			if (octets.Length != 4)
			{
				return false;
			}
			foreach (string octet in octets)
			{
				try
				{
					int number = int.Parse(octet);
					if (number < 0 || number > 255)
					{
						return false;
					}
				}
				catch
				{
					return false;
				}
			}
			return true;
		}

		public int FrameRate
		{
			get
			{
				// The getter repairs the stored value: below 1 becomes 3, above 10 becomes 10. The
				// setter clamps to 1..8, so 9 or 10 can only come from the configuration. Setting
				// 12 stores 8, and a configured 0 reads as 3.
				if (m_Cfg.C_FrameRate < 1)
				{
					m_Cfg.C_FrameRate = 3;
				}
				if (m_Cfg.C_FrameRate > 10)
				{
					m_Cfg.C_FrameRate = 10;
				}
				return m_Cfg.C_FrameRate;
			}
			set
			{
				if (value < 1)
				{
					value = 1;
				}
				if (value > 8)
				{
					value = 8;
				}
				m_Cfg.C_FrameRate = value;
				// A new rate starts a fresh fps window so the measurement does not mix two rates.
				startMeasure = DateTime.Now;
				Counter = 0;
			}
		}
		private double fps;
		public double fpsMeasured { get => fps; }

		public event delPicReceived OnPicReceived;
		private void FirePicReceived(RalneNo ralneno)
		{
			if (OnPicReceived != null) OnPicReceived(ralneno);
		}

		/// <summary>
		/// Set by DownloadPageAsync itself while its loop runs; Init checks it to avoid starting a
		/// second loop.
		/// </summary>
		private bool SemaPageAsync;

		/// <summary>
		/// Runs until bShutDown. Each pass fetches /scapture, and the target cycle is
		/// 1000/FrameRate minus 10 ms; at 4 fps that is 240 ms, so a 90 ms request is followed by a
		/// 150 ms sleep. On failure it raises OnSerialPic with a null image, sleeps 10 s, replaces
		/// the HttpClient and restarts the fps window.
		/// </summary>
		private async void DownloadPageAsync()
		{
			if (SemaPageAsync) return;
			SemaPageAsync = true;

			GetIRFilter(null);
			HttpClient client = new HttpClient();

			Log.Write("RalneNo.DownloadPageAsync", enLogLevel.INFO, $"Frame capturing started FrameRate = {FrameRate} frames/sec");
			startMeasure = DateTime.Now;

			while (!bShutDown)
			{
				string ImageURI = UriBuilder(m_Cfg.C_IpAddress, "scapture");
				int start = Environment.TickCount;
				int cycletime = 1000 / FrameRate;
				cycletime -= 10;
				try
				{
					HttpResponseMessage response = await client.GetAsync(ImageURI);
					m_Cfg.JpgImg = await response.Content.ReadAsByteArrayAsync();
					// A body under 3000 bytes counts as a failure even with status OK.
					if (m_Cfg.JpgImg.Length < 3000 || response.StatusCode != HttpStatusCode.OK)
					{
						// On the very first failure the backing field is forced to 1, so the
						// assignment below is a 1→0 transition that logs and raises the offline
						// event.
						if (IsFirst)
						{
							IsFirst = false;
							kameraOnline = 1;
						}
						Log.Write("RalneNo.DownloadPageAsync", enLogLevel.ERROR, $"Response StatusCode = {response.StatusCode.ToString()}");
						m_Cfg.JpgImg = null;
						KameraOnline = 0;
						FireOnSerialPic(this);
						Thread.Sleep(10000);
						client.Dispose();
						client = new HttpClient();
						startMeasure = DateTime.Now;
						Counter = 0;
						continue;
					}
					if (m_Cfg.JpgImg != null)   FireOnSerialPic(this);
					m_Cfg.Description = "";
					m_Cfg.LastError = "OK";
					KameraOnline = 1;
				}
				catch (Exception ex)
				{
					Log.WriteExc(m_Cfg.Name + ".DownloadPageAsync", ex);
					m_Cfg.LastVrn = "OFFLINE";
					m_Cfg.LastError = ex.Message;
					m_Cfg.JpgImg = null;
					if (ex.InnerException != null)
					{
						m_Cfg.Description = ex.InnerException.Message;
					}
					if (IsFirst)
					{
						IsFirst = false;
						kameraOnline = 1;
					}
					KameraOnline = 0;
					FireOnSerialPic(this);
					Thread.Sleep(10000);
					client.Dispose();
					client = new HttpClient();
					startMeasure = DateTime.Now;
					Counter = 0;
					continue;
				}
				int dur = Environment.TickCount - start;
				if (dur < cycletime)
				{
					Thread.Sleep(cycletime - dur);
				}
				// Restarts the window after 33554431 frames so Counter never grows without bound.
				if (Counter > 33554431.0)
				{
					startMeasure = DateTime.Now;
					Counter = 0.0;
				}
				// fps is updated every 20th frame as frames divided by elapsed seconds, and only
				// once at least one whole second has passed; 20 frames in 5.2 s gives about 3.85.
				if (++Counter % 20 == 0.0)
				{
					TimeSpan timeDif = DateTime.Now - startMeasure;
					if ((int)timeDif.TotalSeconds != 0)
					{
						fps = Counter / timeDif.TotalSeconds;
					}
				}
			}
			SemaPageAsync = false;
			Log.Write("RalneNo.DownloadPageAsync", enLogLevel.WARNING, $"Frame capturing stopped");
		}

		private bool bRuns;
		private bool ThreadActive;
		/// <summary>
		/// Returns false while a single capture is still running. ThreadActive is cleared by
		/// DownloadPageAsyncSingle when it finishes, not when the started task ends at its first
		/// await.
		/// </summary>
		public bool CaptureFrame()
		{
			if (ThreadActive)
			{
				return false;
			}
			ThreadActive = true;
			try
			{
				Task task = new Task(() => DownloadPageAsyncSingle());
				task.Start();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			return true;
		}

		private HttpClient httpClient = new HttpClient();

		/// <summary>
		/// Uses the shared httpClient and does not check the status code, so any body is raised
		/// through OnPicReceived. Success does not set KameraOnline to 1.
		/// </summary>
		private async void DownloadPageAsyncSingle()
		{
			string ImageURI = UriBuilder(m_Cfg.C_IpAddress, "scapture");
			try
			{
				HttpResponseMessage response = await httpClient.GetAsync(ImageURI);
				m_Cfg.JpgImg = await response.Content.ReadAsByteArrayAsync();

				if (m_Cfg.JpgImg != null) FirePicReceived(this);
				else KameraOnline = 0;
			}
			catch(Exception ex)
			{
				Log.Write("RalneNo.DownloadPageAsyncSingle",  enLogLevel.ERROR, "No response from " + m_Cfg.C_IpAddress + "  Reason:");
				Log.WriteExc("RalneNo.DownloadPageAsyncSingle", ex);
				KameraOnline = 0;
			}
			ThreadActive = false;
		}

		private HttpClient client = new HttpClient();

		/// <summary>
		/// Built on continuations. The catch blocks see only exceptions from starting GetAsync; an
		/// exception inside a continuation, such as from EnsureSuccessStatusCode, ends that
		/// continuation's task instead.
		/// </summary>
		private void GetPicture()
		{
			string ImageURI = UriBuilder(m_Cfg.C_IpAddress, "scapture");
			try
			{
				client.GetAsync(ImageURI).ContinueWith(delegate (Task<HttpResponseMessage> requestTask)
				{
					if (requestTask.IsFaulted)
					{
						KameraOnline = 0;
						ThreadActive = false;
						return;
					}
					HttpResponseMessage response = requestTask.Result;
					response.EnsureSuccessStatusCode();
					response.Content.ReadAsByteArrayAsync().ContinueWith(delegate (Task<byte[]> readTask)
					{
						KameraOnline = 1;
						m_Cfg.JpgImg = readTask.Result;
						if (m_Cfg.JpgImg != null) FirePicReceived(this);
					});
				});
			}
			catch (HttpRequestException ex)
			{
				Log.Write("RalneNo.DownloadPageAsyncSingle", enLogLevel.ERROR, "No response from " + m_Cfg.C_IpAddress + "  Reason:");
				Log.WriteExc("RalneNo.DownloadPageAsyncSingle", ex);
				KameraOnline = 0;
			}
			catch (Exception ex2)
			{
				Log.Write("RalneNo.DownloadPageAsyncSingle", enLogLevel.ERROR, "No response from " + m_Cfg.C_IpAddress + "  Reason:");
				Log.WriteExc("RalneNo.DownloadPageAsyncSingle", ex2);
				KameraOnline = 0;
			}
			// Runs as soon as the request has been started, so it sees the KameraOnline value from
			// before this request completes.
			if (KameraOnline == 0)
			{
				// While offline, the placeholder image Ralneno_Kamera.jpg from the application
				// directory is raised instead of a frame.
				m_Cfg.JpgImg = DBImages.ReadFromJPEGFile(Directories.App + "\\Ralneno_Kamera.jpg");
				m_Cfg.LastVrn = "OFFLINE";
				m_Cfg.LastError = $"{m_Cfg.Name} is OFFLINE";
				if (m_Cfg.JpgImg != null) FirePicReceived(this);
			}
			ThreadActive = false;
		}

		/// <summary>
		/// Last states seen from the inputs. They start Undefined so the first real reading always
		/// counts as a change.
		/// </summary>
		private enBarrierState stateBarrier = enBarrierState.Undefined;
		private enPresenceState statePresence = enPresenceState.Undefined;
		private bool digitIoOn;
		public bool DigitIoOn
		{
			get { return digitIoOn; }
			// Assigning the current value does nothing. Turning on starts PollInputAsync only when
			// a barrier or presence input is set to 1 or 2; otherwise the flag falls back to
			// false. Turning off only clears the flag, and the poll loop ends at its next check.
			set
			{
				if (digitIoOn == value) return;
				digitIoOn = value;
				if (digitIoOn)
				{
					if (m_Cfg.C_InBarrier == 1 ||
							m_Cfg.C_InBarrier == 2 ||
							m_Cfg.C_InPresence == 1 ||
							m_Cfg.C_InPresence == 2)
					{
						GpioTask = new Task(() => PollInputAsync(m_Cfg.C_IpAddress));
						GpioTask.Start();
					}
					else
					{
						digitIoOn = false;
						Log.Write("DigitIoOn", enLogLevel.DEBUG, "GPIO polling inactive, no input configured");
					}
				}
			}
		}

		public void OpenBarrier()
		{
			// A 500 ms active pulse: the output is set active, then inactive again by
			// SetOutPutAsync.
			SetOutPut(GpioState.Active, 500);
		}

		private struct OutParams
		{
			public GpioState StartState;
			public int PulseTime;
		}

		public void SetOutPut(GpioState newState, int pulse)
		{
			OutParams param = new OutParams();
			param.StartState = newState;
			param.PulseTime = pulse;
			// The OutParams struct is captured by the lambda, so the task works on its own copy.
			Task task = new Task(() => SetOutPutAsync(param));
			task.Start();
		}

		/// <summary>
		/// Does nothing when C_OutOpenBarrier is below 1; that value only enables the output and is
		/// not part of the URL. With a nonzero PulseTime it sends the start level, sleeps, then
		/// sends the opposite level, so (Active, 500) sends gpout=1, waits 500 ms, then sends
		/// gpout=0.
		/// </summary>
		private async void SetOutPutAsync(object param)
		{
			if (m_Cfg.C_OutOpenBarrier < 1) return;
			OutParams newState = (OutParams)param;
			using (HttpClient client = new HttpClient())
			try
			{
				String url = UriBuilder(m_Cfg.C_IpAddress, "trigger", "gpiotrigger", (newState.StartState == GpioState.Active) ? "gpout=1&wfilter=1" : "gpout=0&wfilter=1");
				HttpResponseMessage response = await client.GetAsync(url);
				if (newState.PulseTime == 0)
				{
					return;
				}
				Thread.Sleep(newState.PulseTime);
				newState.StartState = ((newState.StartState != GpioState.Active) ? GpioState.Active : GpioState.Inactive);
				url = UriBuilder(m_Cfg.C_IpAddress, "trigger", "gpiotrigger", (newState.StartState == GpioState.Active) ? "gpout=1&wfilter=1" : "gpout=0&wfilter=1");
				response = await client.GetAsync(url);
			}
			catch (Exception ex)
			{
				Log.WriteExc(m_Cfg.Name, ex);
			}
		}

		/// <summary>
		/// Every 100 ms it reads "gpin" from the camera; responses without success status are
		/// skipped. With a presence input configured, gpin sets Presence ("0" → 0, else 1) and the
		/// barrier is not read. Otherwise gpin sets Barrier inversely ("0" → 1, else 0). Only a
		/// change from the last state calls OnInputState.
		/// </summary>
		private async void PollInputAsync(object param)
		{
			HttpClient client = new HttpClient();
			Dictionary<string, string> dicParams = new Dictionary<string, string>();
			int iPollInterval = 100;
			if (m_Cfg.C_InPresence == 0 &&
					m_Cfg.C_InBarrier == 0)
			{
				Log.Write("RalneNo.PollInputAsync", enLogLevel.DEBUG, "GPIO polling inactive, no input configured");
				return;
			}
			Log.Write("RalneNo.PollInputAsync", enLogLevel.DEBUG, "GPIO polling started");
			while (digitIoOn)
			{
				Thread.Sleep(iPollInterval);
				try
				{
					String url;

					url = UriBuilder(m_Cfg.C_IpAddress, "trigger", "gpiotrigger", "getgpin&wfilter=1");
					HttpResponseMessage response = await client.GetAsync(url);
					if (!response.IsSuccessStatusCode) continue;
					Stream WebResponse = await response.Content.ReadAsStreamAsync();
					MemoryStream ms = WebResponse as MemoryStream;
					byte[] bytes = new byte[ms.Length];
					ms.Read(bytes, 0, (int)ms.Length);
					Analyse(Encoding.ASCII.GetString(bytes), ref dicParams);
					foreach (KeyValuePair<string, string> item in dicParams)
					{
						if (item.Key == "gpin")
						{
							if (m_Cfg.C_InPresence > 0)
							{
								m_Cfg.Presence = (enPresenceState)((item.Value == "0") ? 0 : 1);
								if (m_Cfg.Presence != statePresence)
								{
									statePresence = m_Cfg.Presence;
									OnInputState();
								}
							}
							else if (m_Cfg.C_InBarrier > 0)
							{
								m_Cfg.Presence = enPresenceState.Undefined;

								m_Cfg.Barrier = (enBarrierState)(item.Value == "0" ? 1 : 0);
								if (m_Cfg.Barrier != stateBarrier)
								{
									stateBarrier = m_Cfg.Barrier;
									OnInputState();
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					Log.WriteExc(m_Cfg.Name + ".PollInput", ex);
				}
			}
			// Logged when DigitIoOn is cleared and the loop ends.
			Log.Write("RalneNo.PollInputAsync", enLogLevel.ERROR, "GPIO polling stopped");
		}


		bool bSemaOpenBarrier;
		/// <summary>
		/// For VEGA the output pulses with no re-entry guard. Otherwise a call made while an
		/// opening is running is dropped with a debug log. The transaction ID is kept on m_Cfg for
		/// the car-passage report.
		/// </summary>
		public void OpenBarrier(string TransactionID)
		{
			if (rsGlobalSettings.ArhType == enARHplugin.VEGA)
			{
				OpenBarrierVega();
				return;
			}

			if (bSemaOpenBarrier)
			{
				Log.Write(m_Cfg.Name, enLogLevel.DEBUG, $"Schrankenöffnung aktiv, zweites Kommando unterdrückt!");
				return;
			}
			bSemaOpenBarrier = true;
			m_Cfg.TransactionID = TransactionID;
			ThreadPool.QueueUserWorkItem(threadOpenBarrier);
		}

		/// <summary>
		/// Without a barrier feedback input, Open is reported at once and Closed after
		/// C_DelayBarrier ms. The car passage goes out with LastVrn and the stored transaction ID,
		/// which is then cleared. The output pulse runs on its own task, so these steps do not wait
		/// for it.
		/// </summary>
		private void threadOpenBarrier(object state)
		{
			OpenBarrier();
			if (m_Cfg.C_InBarrier == 0)
			{
				// my status without feedback
				m_Cfg.Barrier = enBarrierState.Open;
				LprService._Instance.SendBarrierState(m_Cfg.Name, m_Cfg.Barrier);
			}
			LprService._Instance.SendCarPassage(m_Cfg.Name, m_Cfg.LastVrn, DateTime.Now, m_Cfg.TransactionID);
			m_Cfg.TransactionID = "";

			if (m_Cfg.C_InBarrier == 0)
			{
				Thread.Sleep(m_Cfg.C_DelayBarrier);
				m_Cfg.Barrier = enBarrierState.Closed;
				LprService._Instance.SendBarrierState(m_Cfg.Name, m_Cfg.Barrier);
			}
			bSemaOpenBarrier = false;
		}

		private void OnInputState()
		{
			// Without a presence input, Presence is forced to Undefined, so the trigger-loop
			// branch never runs.
			if (m_Cfg.C_InPresence == 0) m_Cfg.Presence = enPresenceState.Undefined;
			if (m_Cfg.Presence != enPresenceState.Undefined &&
					m_Cfg.C_TriggerType == enTriggerType.TriggerSchleife)
			{
				if (m_Cfg.Presence == enPresenceState.Active)
				{
					ThreadPool.QueueUserWorkItem(threadWaitTriggerLoop);
				}
				else
				{
					evtTriggerOff.Set();
				}
			}

			if (m_Cfg.C_InBarrier != 0)
			{
				if (m_Cfg.Barrier == enBarrierState.Open)
				{
					// Motion detection stays suspended until threadWaitBarrier resumes it. The
					// close event is reset before the waiter is queued so an earlier Set is not
					// mistaken for this closing.
					Arh.ptrPlugin.SuspendMotionDetect(m_Cfg.Name, true);
					Log.Write(m_Cfg.Name, enLogLevel.INFO, $"Schranke geöffnet, Erkennung angehalten");
					evtBarrierClosed.Reset();
					ThreadPool.QueueUserWorkItem(threadWaitBarrier, m_Cfg);
				}
				else if (m_Cfg.Barrier == enBarrierState.Closed)
				{
					evtBarrierClosed.Set();
				}
			}
		}

		/// <summary>
		/// Same reactions as OnInputState, for states pushed from outside. Each part acts only when
		/// it differs from the last-known state. Without a trigger loop, presence goes straight to
		/// LprService, because no trigger thread will report it.
		/// </summary>
		public void OnInputStateExternal(enBarrierState barrier, enPresenceState presence)
		{
			if (statePresence != presence)
			{
				Log.Write("OnInputStateExternal", enLogLevel.DEBUG, $"Trigger loop={presence.ToString()}");
				m_Cfg.Presence = statePresence = presence;
				if (presence == enPresenceState.Active)
				{
					if (m_Cfg.C_TriggerType == enTriggerType.TriggerSchleife)
					{
						ThreadPool.QueueUserWorkItem(threadWaitTriggerLoop);
					}
					else
					{
						LprService._Instance.SendPresenceState(m_Cfg.Name, presence);
					}
				}
				else if (presence == enPresenceState.Inactive)
				{
					if (m_Cfg.C_TriggerType == enTriggerType.TriggerSchleife)
					{
						evtTriggerOff.Set();
					}
					else
					{
						LprService._Instance.SendPresenceState(m_Cfg.Name, presence);
					}
				}
			}
			if (stateBarrier != barrier)
			{
				Log.Write("OnInputStateExternal", enLogLevel.DEBUG, $"Barrier state={barrier.ToString()}");
				m_Cfg.Barrier = stateBarrier = barrier;
				if (barrier == enBarrierState.Open)
				{
					Arh.ptrPlugin.SuspendMotionDetect(m_Cfg.Name, true);
					Log.Write(m_Cfg.Name, enLogLevel.INFO, $"Schranke geöffnet, Erkennung angehalten");
					evtBarrierClosed.Reset();
					ThreadPool.QueueUserWorkItem(threadWaitBarrier, m_Cfg);
				}
				else if (barrier == enBarrierState.Closed)
				{
					evtBarrierClosed.Set();
				}
			}
		}

		/// <summary>
		/// Both events stay signalled until Reset, so one Set releases every waiter until the next
		/// Reset.
		/// </summary>
		ManualResetEvent evtTriggerOff = new ManualResetEvent(false);
		ManualResetEvent evtBarrierClosed = new ManualResetEvent(false);
		/// <summary>
		/// Triggers once at start if the barrier is closed, then every 5 s while the loop stays
		/// covered. Retriggers are skipped when ArhType is FF or the barrier is open. A vehicle on
		/// the loop for 12 s is triggered at 0, 5 and 10 s, and the thread ends when evtTriggerOff
		/// is set at 12 s. Presence is reported on entry and exit.
		/// </summary>
		private void threadWaitTriggerLoop(object state)
		{
			int starttick = Environment.TickCount;
			evtTriggerOff.Reset();
			// send a first Trigger if barrier is closed
			if (m_Cfg.Barrier == enBarrierState.Closed)
			{
				Arh.ptrPlugin?.TriggerReceived(m_Cfg.Name);
			}
			else
			{
				Log.Write(m_Cfg.Name, enLogLevel.WARNING, $"Kein Trigger, Schranke offen");
			}
			LprService._Instance.SendPresenceState(m_Cfg.Name, statePresence);
			while (true)
			{
				if (evtTriggerOff.WaitOne(5000)) break;
				if (statePresence == enPresenceState.Inactive) break;
				if (m_Cfg.Barrier == enBarrierState.Closed)
				{
					if (rsGlobalSettings.ArhType != enARHplugin.FF)
					{   // Trigger wiederholen
						Arh.ptrPlugin?.TriggerReceived(m_Cfg.Name);
						Log.Write(m_Cfg.Name, enLogLevel.WARNING, $"Schleife nach 5000 ms noch bedeckt, erneut Trigger");
					}
					else
					{   //  für FF erstmal kein Trigger nach Start
						Log.Write(m_Cfg.Name, enLogLevel.WARNING, $"Schleife nach 5000 ms noch bedeckt, für FF kein Trigger");
					}
				}
				else
				{
					Log.Write(m_Cfg.Name, enLogLevel.WARNING, $"Schleife nach 5000 ms noch bedeckt, aber Schranke offen, kein Trigger!!");
				}
			}
			LprService._Instance.SendPresenceState(m_Cfg.Name, statePresence);
			Log.Write(m_Cfg.Name, enLogLevel.WARNING, $"Trigger-Schleife nach {(Environment.TickCount - starttick)} ms verlassen");
		}

		/// <summary>
		/// Waits up to 20 s for evtBarrierClosed, then C_DelayBarrier ms more before detection
		/// resumes. A close after 7 s with a 2000 ms delay resumes detection about 9 s after
		/// opening. If the loop is still covered, one more trigger follows.
		/// </summary>
		private void threadWaitBarrier(object state)
		{
			int starttick = Environment.TickCount;
			LprService._Instance.SendBarrierState(m_Cfg.Name , stateBarrier);
			if (!evtBarrierClosed.WaitOne(20 * 1000))
			{
				Log.Write(m_Cfg.Name, enLogLevel.ERROR, $"Zeitaus Schranke, nicht geschlossen innerhalb 20 Sekunden!");
			}
			else
			{
				// Elapsed milliseconds are integer-divided, so 7900 ms is logged as 7 seconds.
				Log.Write(m_Cfg.Name, enLogLevel.INFO, $"Schranke geschlossen nach {(Environment.TickCount - starttick) / 1000} Sekunden!");
			}
			Thread.Sleep(m_Cfg.C_DelayBarrier);

			Arh.ptrPlugin.SuspendMotionDetect(m_Cfg.Name, false);
			Log.Write(m_Cfg.Name, enLogLevel.INFO, $"Erkennung nach Wartezeit wieder gestartet");
			LprService._Instance.SendBarrierState(m_Cfg.Name, stateBarrier);
			// does the car still enter the detection zone?
			if (m_Cfg.C_InBarrier > 0 && m_Cfg.Presence == enPresenceState.Active)
			{
				Arh.ptrPlugin?.TriggerReceived(m_Cfg.Name);
				Log.Write(m_Cfg.Name, enLogLevel.WARNING, $"Schleife nach Schließen Schranke ( {Environment.TickCount - starttick} ms ) noch bedeckt, erneut Trigger");
			}
		}

		/// <summary>
		/// Returns "OK" as soon as the task is started, before the camera answers; the camera's
		/// reply is not returned. cmd must already hold "module?params", as the URL only appends
		/// "&amp;ajaxcall=1".
		/// </summary>
		public string CtrlCommand(string cmd)
		{
			Task task = new Task(() => CtrlCommandTask(cmd));
			task.Start();
			return "OK";
		}
		/// <summary>
		/// After the command, the brightness target is read again so m_Cfg shows the camera's
		/// current value.
		/// </summary>
		private async void CtrlCommandTask(object obj)
		{
			string cmd = (string)obj;
			string url = $"http://{m_Cfg.C_IpAddress}/control/{cmd}&ajaxcall=1";
			HttpClient client = new HttpClient();
			Dictionary<string, string> dic = new Dictionary<string, string>();
			try
			{
				HttpResponseMessage response = await client.GetAsync(url);
				Stream WebResponse = await response.Content.ReadAsStreamAsync();
				MemoryStream ms = WebResponse as MemoryStream;
				byte[] bytes = new byte[ms.Length];
				ms.Read(bytes, 0, (int)ms.Length);
				if (Analyse(Encoding.ASCII.GetString(bytes), ref dic) && dic.ContainsKey("ecode"))
				{
					int.Parse(dic["ecode"]);
				}
				GetBrightnessTarget(null);
			}
			catch (Exception ex)
			{
				Log.WriteExc(m_Cfg.Name, ex);
			}
		}

		/// <summary>
		/// Same pattern as CtrlCommand for the hwlayer group; HwCommandTask then rereads the IR
		/// filter state.
		/// </summary>
		public string HwCommand(string cmd)
		{
			Task task = new Task(() => HwCommandTask(cmd));
			task.Start();
			return "OK";
		}
		private async void HwCommandTask(object obj)
		{
			string cmd = (string)obj;
			string url = $"http://{m_Cfg.C_IpAddress}/hwlayer/{cmd}&ajaxcall=1";
			HttpClient client = new HttpClient();
			Dictionary<string, string> dic = new Dictionary<string, string>();
			try
			{
				HttpResponseMessage response = await client.GetAsync(url);
				Stream WebResponse = await response.Content.ReadAsStreamAsync();
				MemoryStream ms = WebResponse as MemoryStream;
				byte[] bytes = new byte[ms.Length];
				ms.Read(bytes, 0, (int)ms.Length);
				if (Analyse(Encoding.ASCII.GetString(bytes), ref dic) && dic.ContainsKey("ecode"))
				{
					int.Parse(dic["ecode"]);
				}
				GetIRFilter(null);
			}
			catch (Exception ex)
			{
				Log.WriteExc(m_Cfg.Name, ex);
			}
		}

		/// <summary>
		/// The object parameter fits the Task(Action&lt;object&gt;, object) constructor used in
		/// Init. A reply containing "target=&lt;int&gt;" updates BrightnessTarget; a non-numeric
		/// value throws and is logged.
		/// </summary>
		private async void GetBrightnessTarget(object parm)
		{
			string url = $"http://{m_Cfg.C_IpAddress}/control/brightnesscontrol?gettarget&ajaxcall=1";
			HttpClient client = new HttpClient();
			Dictionary<string, string> dic = new Dictionary<string, string>();
			try
			{
				HttpResponseMessage response = await client.GetAsync(url);
				Stream WebResponse = await response.Content.ReadAsStreamAsync();
				MemoryStream ms = WebResponse as MemoryStream;
				byte[] bytes = new byte[ms.Length];
				ms.Read(bytes, 0, (int)ms.Length);
				string result = Encoding.ASCII.GetString(bytes);
				dic.Clear();
				if (Analyse(result, ref dic) && dic.ContainsKey("target"))
				{
					m_Cfg.BrightnessTarget = int.Parse(dic["target"]);
				}
			}
			catch (Exception ex)
			{
				Log.WriteExc(m_Cfg.Name, ex);
			}
		}

		/// <summary>
		/// Called at the start of the frame loop and after every hardware command. The camera's
		/// "filter" value is turned into the IRFilter flag.
		/// </summary>
		private async void GetIRFilter(object parm)
		{
			string url = $"http://{m_Cfg.C_IpAddress}/hwlayer/extopt?getfilter&ajaxcall=1";
			HttpClient client = new HttpClient();
			Dictionary<string, string> dic = new Dictionary<string, string>();
			try
			{
				HttpResponseMessage response = await client.GetAsync(url);
				Stream WebResponse = await response.Content.ReadAsStreamAsync();
				MemoryStream ms = WebResponse as MemoryStream;
				byte[] bytes = new byte[ms.Length];
				ms.Read(bytes, 0, (int)ms.Length);
				string result = Encoding.ASCII.GetString(bytes);
				dic.Clear();
				if (Analyse(result, ref dic) && dic.ContainsKey("filter"))
				{
					int status = int.Parse(dic["filter"]);
					m_Cfg.IRFilter = status == 0;		//  0 IRCutFilterNIGHT	ON 
				}
			}
			catch (Exception ex)
			{
				Log.WriteExc(m_Cfg.Name, ex);
			}
		}

		/// <summary>
		/// Runs once per instance because of bRuns. It registers the decode receiver with the local
		/// IP from the "VegaLocalIp" app setting and the two callbacks, then starts threadGrabber
		/// on the thread pool.
		/// </summary>
		public void InitVega()
		{
			if (bRuns) return;
			bRuns = true;
			vrc_receiver = VRCReceiverNET.AddMe(m_Cfg.C_IpAddress, System.Configuration.ConfigurationManager.AppSettings["VegaLocalIp"], "Kameras 1", OnDecodedEvent, OnReceiverStopped);
			vrc_library = new VRCLibraryNET();
			ThreadPool.QueueUserWorkItem(threadGrabber);
		}
		public void ShutdownVega()
		{
			// Live view is stopped only if StartLive created one. threadGrabber ends through the
			// bShutDown flag set by ShutDown.
			StopLive();
			vrc_receiver.Stop();
		}

		/// <summary>
		/// Connects, waits a second, then reads the inputs every 50 ms. A lost connection sends
		/// control back to the outer loop to reconnect, and shutdown ends both loops and closes the
		/// connection.
		/// </summary>
		private void threadGrabber(object state)
		{
			while (true)
			{
				vrc_library.OpenConnection(m_Cfg.C_IpAddress, VRC.SC_DEFAULT_PORT, true, System.Configuration.ConfigurationManager.AppSettings["VegaLocalIp"]);
				Thread.Sleep(1000);
				bool connectionLost = false;
				while (!bShutDown)
				{
					Thread.Sleep(50);
					if (!vrc_library.IsConnected())
					{
						connectionLost = true;
						break;
					}
					ReadIo();
				}
				if (!connectionLost) break;
			}
			vrc_library.CloseConnection();
		}

		VRCReceiverNET vrc_receiver;
		VRCLibraryNET vrc_library;
		VRCLive vrc_live;

		/// <summary>
		/// Frames arrive through LiveEvent, and LiveStopped is called when the stream ends.
		/// </summary>
		private void StartLive()
		{
			int port = 80;
			int deviceId = 0;
			vrc_live = new VRCLive(vrc_library, deviceId, LiveEvent, LiveStopped);
			vrc_live.Start(port);
		}

		private void StopLive()
		{
			if (vrc_live == null) return;
			vrc_live.Stop();
			vrc_live = null;
		}

		private void LiveStopped(object sender, EventArgs e)
		{
			Console.WriteLine("Live stopped event");
		}

		private void LiveEvent(object sender, VRCLive.LiveEventArgs e)
		{
			// Each frame is converted on a thread-pool thread, so the callback itself only queues
			// work.
			ThreadPool.QueueUserWorkItem(threadSendPic, e);
		}

		/// <summary>
		/// Raises OnSerialPic directly, without the oLockerFSP lock, and marks the result with
		/// IsRalneno = false.
		/// </summary>
		private void threadSendPic(object state)
		{
			var args = (VRCLive.LiveEventArgs)state;
			DateTime dt = args.Timestamp;
			Bitmap bitmap = args.Image;
			try
			{
				m_Cfg.JpgImg = DBImages.GetJPEGBytes(bitmap);

				var result = new ANPR_RESULT_STRUCT(m_Cfg.Number, m_Cfg.Name, m_Cfg.JpgImg);
				result.MotionSensitivity = this.m_Cfg.C_MDSensitivity;
				result.IsRalneno = false;
				OnSerialPic?.Invoke(result);

			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// OnSerialPic is first raised with the black-and-white JPEG alone. Then a full result goes
		/// to PtrPlugin_OnAnprReady, with the text before the first '-' ("ABC123-X" gives "ABC123";
		/// a plate without '-' is used whole) and the direction mapped from GOAWAY/APPROACH.
		/// </summary>
		private void OnDecodedEvent(VRCReceiverNET.DecodedEventArgs.DecodedResults res)
		{
			m_Cfg.JpgImg = res._JpegBW;
			string plate = res.Plate;
			string dir = res.Direction;
			string[] values = plate.Split(new char[] { '-' });

			FireOnSerialPic(this);

			var result = new ANPR_RESULT_STRUCT(m_Cfg.Number, m_Cfg.Name, m_Cfg.JpgImg);
			result.text = values[0];
			result.MotionSensitivity = this.m_Cfg.C_MDSensitivity;
			result.IsRalneno = false;
			switch (dir)
			{
				case "GOAWAY":
					result.Direction = TELLERIO.Common.CommonInterfaces.enDirection.Dir_GoAway;
					break;
				case "APPROACH":
					result.Direction = TELLERIO.Common.CommonInterfaces.enDirection.Dir_Approach;
					break;
				default:
					result.Direction = TELLERIO.Common.CommonInterfaces.enDirection.Undefined;
					break;
			}

			DeviceManager.drvCameras.PtrPlugin_OnAnprReady(result);

		}

		private void OnReceiverStopped()
		{

		}
		private void OpenBarrierVega()
		{
			ThreadPool.QueueUserWorkItem(threadOpenPulse);
		}
		/// <summary>
		/// Reports Open, switches output 0 on for C_OutOpenPulse ms, then off, and reports Closed;
		/// the physical barrier is not read here.
		/// </summary>
		private void threadOpenPulse(object state)
		{
			m_Cfg.Barrier = enBarrierState.Open;
			LprService._Instance.SendBarrierState(m_Cfg.Name, m_Cfg.Barrier);
			vrc_library.VRC_OutputOn(0);
			Thread.Sleep(m_Cfg.C_OutOpenPulse);
			vrc_library.VRC_OutputOff(0);
			m_Cfg.Barrier = enBarrierState.Closed;
			LprService._Instance.SendBarrierState(m_Cfg.Name, m_Cfg.Barrier);
		}

		/// <summary>
		/// Returns false when VRC_ReadIO fails. Every call sets presence to input 1 (index 0) and
		/// barrier to input 2 (index 1), overwriting the configured values that other methods read.
		/// A set barrier bit means state 0. Changes go straight to LprService, with no trigger loop
		/// or motion suspension.
		/// </summary>
		private bool ReadIo()
		{
			VRC.C_IOStatus strInOut = new VRC.C_IOStatus();
			VRC.C_IOStatus strIOUpd = new VRC.C_IOStatus();
			if (vrc_library.VRC_ReadIO(ref strInOut, ref strIOUpd) != 0) return false;
			m_Cfg.C_InPresence = 1;
			m_Cfg.C_InBarrier = 2;
			if (m_Cfg.C_InPresence > 0)
			{
				m_Cfg.Presence = (enPresenceState)((strInOut.Status[m_Cfg.C_InPresence - 1]) ? 1 : 0);
				if (m_Cfg.Presence != statePresence)
				{
					statePresence = m_Cfg.Presence;
					Console.WriteLine("Presence={0}", statePresence);
					LprService._Instance.SendPresenceState(m_Cfg.Name, statePresence);
				}
			}
			if (m_Cfg.C_InBarrier > 0)
			{
				m_Cfg.Barrier = (enBarrierState)((strInOut.Status[m_Cfg.C_InBarrier - 1]) ? 0 : 1);
				if (m_Cfg.Barrier != stateBarrier)
				{
					stateBarrier = m_Cfg.Barrier;
					Console.WriteLine("Barrier={0}", stateBarrier);
					LprService._Instance.SendBarrierState(m_Cfg.Name, stateBarrier);
				}
			}
			return true;
		}
	}
}
