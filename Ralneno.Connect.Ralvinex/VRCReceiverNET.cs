/*
 * Accepts TCP connections from cameras on one local endpoint and turns each received message into
 * a DecodedResults record by pulling tagged fields out of the raw buffer. It then hands that
 * record to the callbacks of the camera it belongs to. AddMe registers a camera's callbacks in the
 * static dicCameras table and, on its first call only, builds and starts one shared receiver on
 * port 32000 with a 5000 ms timeout; later calls reuse it. In STANDARD mode the ntcpsdk
 * VRCReceiver does the listening and calls back into ReceivedEvent and ServerStopped, which route
 * results by the SiteAddress field carried in the message. In other modes the class runs its own
 * Socket listener, gives each accepted connection a background thread, and routes results by the
 * sender's IP address. A receiver stop from either path is passed on to every registered camera.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using ntcpsdk.NET;
using System.Threading;
using System.Net;

namespace Ralneno.Connect.Ralvinex
{
    /// <summary>
    /// 
    /// This script implements the VRC receiver class which listens
    /// to incoming TCP/IP connection and decode them, producing a 
    /// ResultDecoded event
    /// Two protocols are implemented at the moment :
    ///     - STANDARD  reprent the protocol produced by VRC upload
    ///     - STRING    transmit 0x03 terminated string (G2S / MGPro).
    /// 
    /// The standard decoding data is provided in a managed class defining
    /// all the useful fields.
    /// 
    /// </summary>
    /// 


    public class VRCReceiverNET
    {
        /// <summary>
        /// Single shared receiver, created lazily by AddMe. Every camera registered through AddMe
        /// shares it, so its endpoint, protocol and timeout are fixed by the first call.
        /// </summary>
        public static VRCReceiverNET _Instance = null;
        /// <summary>
        /// Routing table from key to camera callbacks, shared by both receive paths. The STANDARD
        /// path looks up the decoded SiteAddress and the socket path looks up the remote IP text,
        /// so the key given to AddMe has to match whichever of the two the active path uses.
        /// </summary>
        public static Dictionary<string, CameraClient> dicCameras = new Dictionary<string, CameraClient>();

        //
        // CONSTRUCTOR
        //
        public static VRCReceiverNET AddMe(string ip, string LocalIP, string KameraName, delDecodedResult decodedEvent, delReceiverStopped receiverStopped)
        {
            // Indexer assignment: registering the same key twice replaces the earlier CameraClient
            // and its callbacks instead of adding a second one or throwing.
            dicCameras[ip] = new CameraClient(KameraName, decodedEvent, receiverStopped);

            // Only the first registration creates and starts the receiver; the LocalIP passed on
            // later calls is ignored.
            if(_Instance == null)
            {
                // STANDARD makes the constructor build an ntcpsdk VRCReceiver rather than use the
                // socket listener, so AddMe always takes the SiteAddress routing path.
                _Instance = new VRCReceiverNET(LocalIP, 32000, 5000, ReceiverProtocol.STANDARD, Encoding.ASCII);
                // The int status returned by Start is not checked here; the caller gets the
                // instance whether or not listening began.
                _Instance.Start();
            }
            return _Instance;
        }

        /// <summary>
        /// Selects the decoding: STANDARD parses the tagged fields into DecodedResults, while
        /// STRING turns the whole buffer into text using the configured Encoding.
        /// </summary>
        public enum ReceiverProtocol : int
        {
            STANDARD = 0,
            STRING = 1,
        }

        //
        // PRIVATE FIELDS AND PROPERTIES
        //
        private Encoding _encoding = Encoding.ASCII;
        /// <summary>
        /// Created only for STANDARD and null otherwise, so Start and Stop branch on Protocol
        /// before touching it.
        /// </summary>
        private VRCReceiver receiver;
        /// <summary>
        /// Used only for non-STANDARD protocols. It is null while stopped, which Start checks so
        /// that it never binds twice.
        /// </summary>
        private Socket listener;

        /// <summary>
        /// Settable after construction. Each decode reads it when the message arrives, so a change
        /// applies from the next message onwards.
        /// </summary>
        public Encoding Encoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }
        /// <summary>
        /// Read-only, because the protocol decides in the constructor whether a VRCReceiver exists
        /// at all.
        /// </summary>
        public ReceiverProtocol Protocol
        {
            get { return _protocol; }
        }
	
        /// <summary>
        /// Only stores the endpoint and options and prepares the handlers; nothing is opened until
        /// Start is called.
        /// </summary>
        public VRCReceiverNET(string localIP, ushort localPort, int timeoutMs, ReceiverProtocol protocol, Encoding encoding)
        {
            this.localIP = localIP;
            this.localPort = (ushort)localPort;
            // Narrowed to ushort, so timeouts above 65535 wrap: for example, 70000 becomes 70000 -
            // 65536 = 4464 ms.
            this.timeoutMs = (ushort)timeoutMs;
            this._protocol = protocol;
            this._encoding = encoding;
            // The handler delegates are kept in fields and handed to the VRCReceiver, which calls
            // back through them.
            _receivedEvent = new VRCReceiver.ReceivedEventHandler(ReceivedEvent);
            _serverStopped = new VRCReceiver.ServerStoppedEventHandler(ServerStopped);

            // For any other protocol no VRCReceiver is made, and Start opens its own socket
            // instead.
            if(protocol == ReceiverProtocol.STANDARD)
                receiver = new VRCReceiver(localIP, localPort, timeoutMs, _receivedEvent, _serverStopped);
        }
	
        //--------------------------------------------------------------------
        // Events
        //--------------------------------------------------------------------
        public delegate void DecodedEventHandler(object sender, DecodedEventArgs e);
        /// <summary>
        /// Cameras are reached through dicCameras rather than through this event; OnDecodedEvent
        /// raises both.
        /// </summary>
        private event DecodedEventHandler DecodedEvent;
        public delegate void VRCReceiverStoppedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised by OnServerStopped just before the per-camera stop callbacks.
        /// </summary>
        private event VRCReceiverStoppedEventHandler VRCReceiverStopped;

        //
        // PUBLIC EVENTS FIRING MEMBERS
        //
        protected virtual void OnDecodedEvent(DecodedEventArgs e)
        {
            // Fires the class-level event first, then the matching camera callback.
            if(DecodedEvent != null)
                DecodedEvent(this, e);

            // In the STANDARD path the routing key is the site address decoded from the message,
            // not the sender's IP. A message without that tag, or with an address nobody
            // registered, reaches no camera.
            if (e.StandardResult.SiteAddress != null)
            {
                string adr = e.StandardResult.SiteAddress;
                if (dicCameras.ContainsKey(adr))
                {
                    // The callback runs synchronously on the thread that delivered the message, so
                    // a slow camera handler holds up that delivery.
                    dicCameras[adr].RaiseDecodedEvent(e.StandardResult);
                }
            }
        }

        /// <summary>
        /// Reached from the VRCReceiver stop notification and from an accept failure in the socket
        /// path.
        /// </summary>
        protected virtual void OnServerStopped(EventArgs e)
        {
            // Class-level listeners hear about the stop before any camera does.
            if(VRCReceiverStopped != null)
                VRCReceiverStopped(this, e);
            // One receiver serves all cameras, so a stop is passed on to each registered camera
            // whatever its key.
            foreach (CameraClient camera in dicCameras.Values)
                camera.RaiseReceiverStopped();
        }
      /// <summary>
      /// Holds one camera's name and its two callbacks; the receiver looks it up and calls its
      /// Raise methods.
      /// </summary>
      public class CameraClient
      {
         /// <summary>
         /// The default is always overwritten by the constructor.
         /// </summary>
         public string CameraName = "Kamera 1";
         public event delDecodedResult DecodedEvent;
         public event delReceiverStopped VRCReceiverStopped;


         /// <summary>
         /// Subscribes the delegates passed to AddMe, one per event.
         /// </summary>
         public CameraClient(string KameraName, delDecodedResult decodedEvent, delReceiverStopped receiverStopped)
         {
            CameraName = KameraName;
            // Adding a null delegate does not throw and leaves the event null, which the Raise
            // methods check before invoking.
            DecodedEvent += decodedEvent;
            VRCReceiverStopped += receiverStopped;
         }
         /// <summary>
         /// Passes on only the parsed record, without the protocol or the raw text.
         /// </summary>
         public void RaiseDecodedEvent(VRCReceiverNET.DecodedEventArgs.DecodedResults res)
         {
            if (DecodedEvent != null)
               DecodedEvent(res);
         }


         /// <summary>
         /// Takes no arguments: the camera only learns that the shared receiver stopped, not why.
         /// </summary>
         public void RaiseReceiverStopped()
         {
            if (VRCReceiverStopped != null)
                VRCReceiverStopped();
         }
      }
      /// <summary>
      /// Camera result callback. In STRING mode the socket path passes StandardResult, which is
      /// null there.
      /// </summary>
      public delegate void delDecodedResult(VRCReceiverNET.DecodedEventArgs.DecodedResults res);
      public delegate void delReceiverStopped();

      /// <summary>
      /// Returns 0 on success and -1 when the socket cannot be created, bound or put into
      /// listening; STANDARD returns the VRCReceiver's own status.
      /// </summary>
      public int Start()
        {
            // STANDARD assumes the constructor created receiver, which it does exactly when
            // Protocol is STANDARD.
            if (Protocol == ReceiverProtocol.STANDARD)
                return receiver.Start();
            else
            {
                // Already listening: returns 0 without rebinding, so a repeated Start does
                // nothing.
                if (listener != null)
                    return 0;
                try
                {
                    listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // localIP must be an IPv4 literal, because the socket is InterNetwork.
                    // IPAddress.Parse throws on a host name, and that lands in the catch and
                    // returns -1.
                    listener.Bind(new IPEndPoint(IPAddress.Parse(localIP), (int)localPort));
                    // Allows a backlog of 10 pending connections.
                    listener.Listen(10);
                    // The accept is asynchronous; OnConnectRequest takes each connection and posts
                    // the next accept.
                    listener.BeginAccept(new AsyncCallback(OnConnectRequest), listener);
                    return 0;
                }
                catch
                {
                    // Closes a partly set-up socket and resets the field, so a later Start can try
                    // again from scratch.
                    if (listener != null)
                        listener.Close();
                    listener = null;
                    return -1;
                }
            }
        }
	
        /// <summary>
        /// Callback of BeginAccept; it runs once per accepted connection or failed accept.
        /// </summary>
        protected void OnConnectRequest(IAsyncResult ar)
        {
            try
            {
                // The listener is passed as state, so EndAccept is called on the socket that
                // started the accept.
                Socket sockClient = (Socket)ar.AsyncState;

                // Each connection gets its own thread, because NewConnection blocks in Receive.
                Thread thread = new Thread(new ParameterizedThreadStart(NewConnection));
                // Background threads, so open connections do not keep the process alive at exit.
                thread.IsBackground = true; 
                thread.Start(sockClient.EndAccept(ar));

                // The accept is posted again only after the current connection is handed off, so
                // one accept is pending at a time.
                listener.BeginAccept(new AsyncCallback(OnConnectRequest), listener);

            }
            catch
            {
                // Reached when the listener has been closed by Stop, which makes EndAccept or
                // BeginAccept throw, or on any other accept error. No further accept is posted and
                // every camera gets the stop callback.
                this.OnServerStopped(new System.EventArgs());
            }
        }
	
        /// <summary>
        /// Reads one client until it closes or goes quiet, decoding the bytes of each Receive call
        /// as a separate message.
        /// </summary>
        protected void NewConnection(object sockClientObj)
        {
            Socket sockClient = (Socket)sockClientObj;
            // The sender's IP in text form is the key into dicCameras for this path.
            string ip = ((IPEndPoint)sockClient.RemoteEndPoint).Address.ToString();
            // 5 MiB buffer per connection. Each Receive call's bytes are treated as one whole
            // message, so a message larger than the buffer, or one split across calls, is decoded
            // in pieces.
            byte[] lpBuffer = new byte[5242880];
            int count = 0;

            // timeout sui dati ricevuti
            try
            {
                // If no bytes arrive within timeoutMs, Receive throws a SocketException, which
                // ends the loop through the catch.
                sockClient.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, (int)timeoutMs);

                // elaborazione dei dati ricevuti
                while (true)
                {
                    // Blocks until data arrives, the peer closes (returns 0) or the timeout
                    // expires.
                    count = sockClient.Receive(lpBuffer, 0, lpBuffer.Length, SocketFlags.None);

                    // 0 means the peer closed its side; the loop ends and the socket is closed
                    // normally below.
                    if (count <= 0)
                        break;
                    if (count > 0 )
                    {
                        // Decoded with the receiver's Protocol and Encoding as they are when this
                        // message arrives.
                        DecodedEventArgs decArgs = new DecodedEventArgs(new VRCReceiver.ReceivedEventArgs(lpBuffer, count).ReceivedBuffer, Protocol, Encoding);

                        // The indexer throws if the sender's IP was never registered. The catch
                        // then closes the connection, so unregistered senders are dropped on their
                        // first message.
                        VRCReceiverNET.dicCameras[ip].RaiseDecodedEvent(decArgs.StandardResult);

                    }

                }


                // chiusura connesione
                sockClient.Close();
            }
            catch
            {
                // Shutdown can itself throw on an already broken connection; that exception is
                // swallowed so Close still runs.
                try { sockClient.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
                // Always reached on the error path, so the socket handle is released whatever
                // caused the failure.
                sockClient.Close();
            }
        }

        /// <summary>
        /// The socket path returns 0 even when nothing was listening; STANDARD returns the
        /// VRCReceiver's status.
        /// </summary>
        public int Stop()
        {
            if (Protocol == ReceiverProtocol.STANDARD)
                return receiver.Stop();
            // Closing the listener makes the pending accept callback fail, which raises the stop
            // notification to all cameras. Connections already accepted keep running on their own
            // threads until they end.
            if (listener != null)
                listener.Close();
            // Reset so Start can bind again later.
            listener = null;
            return 0;
        }

        /// <summary>
        /// Adapter from the VRCReceiver stop callback to the broadcast in OnServerStopped.
        /// </summary>
        private void ServerStopped(object sender, EventArgs e)
        {
            this.OnServerStopped(e);
        }
	
        /// <summary>
        /// Adapter from the VRCReceiver data callback: decodes the buffer with the current Protocol
        /// and Encoding, then routes it by site address.
        /// </summary>
        private void ReceivedEvent(object sender, VRCReceiver.ReceivedEventArgs e)
        {
            this.OnDecodedEvent(new DecodedEventArgs(e.ReceivedBuffer, this.Protocol, this.Encoding));
        }
	
        //
        // ARGS and DECODED DATA CLASSES
        //
        public class DecodedEventArgs : EventArgs
        {
            //
            // PRIVATE FIELDS
            //
            private Encoding _encoding = Encoding.ASCII;
            /// <summary>
            /// Exactly one of the two results is filled: _stringResult for STRING and
            /// _standardResult otherwise. The other keeps its empty-string or null default.
            /// </summary>
            private ReceiverProtocol _protocol;
            private string _stringResult = "";
            private DecodedResults _standardResult;
		
            //
            // PUBLIC READONLY PROPERTIES
            //
            public ReceiverProtocol Protocol
            {
                get { return _protocol; }
            }
            public Encoding Encoding
            {
                get { return _encoding; }
            }
		
            public string StringResult
            {
                get { return _stringResult; }
            }
            public DecodedResults StandardResult
            {
                get { return _standardResult; }
            }
		
            /// <summary>
            /// Decoding happens eagerly here, so building the args costs a full probe of every
            /// known tag in STANDARD mode.
            /// </summary>
            public DecodedEventArgs(byte[] ReceivedBuffer, ReceiverProtocol protocol, Encoding encoding)
            {
                this._protocol = protocol;
                this._encoding = encoding;
                this._stringResult = "";
                this._standardResult = null;
			
                // Every protocol other than STRING falls to the tagged-field parse.
                if (_protocol == ReceiverProtocol.STRING)
                {
                    // The whole buffer is converted to text, including any terminator byte it
                    // carries.
                    this._stringResult = _encoding.GetString(ReceivedBuffer);
                }
                else
                    this._standardResult = new DecodedResults(ReceivedBuffer, _encoding);
            }
            /// <summary>
            /// Flat record of one camera message. Each field keeps its default (null for text, -1
            /// for numbers) when its tag is absent, and GetTextResult relies on those defaults to
            /// skip fields.
            /// </summary>
            public class DecodedResults
            {
                public Bitmap _ImageBW;
                public Bitmap _ImageCOL;

                /// <summary>
                /// Raw JPEG bytes exactly as found in the message; null when the image tag is
                /// absent.
                /// </summary>
                public byte[] _JpegBW;
                public byte[] _JpegCOL;
                public string Date = null;
                public string Time = null;
                public string NetBiosName = null;

		public string Plate = null;
		public string PlateString = null;	
                public string PlateCountry = null;
		public string PlateSTD = null;		
                public string PlateTRL = null;
		public string PlateADR = null;				

                /// <summary>
                /// Numeric fields use -1 to mean not present, so a value of -1 sent by the camera
                /// cannot be told apart from a missing tag.
                /// </summary>
                public int NRead = -1;
                public int OCRScore = -1;

                public string ImageName = null;
                public string ImagePath = null;

                public int TransitID = -1;

                /// <summary>
                /// The four plate box values are read independently, so some can be set while
                /// others stay -1.
                /// </summary>
                public int PlateMinX = -1;
                public int PlateMinY = -1;
                public int PlateMaxX = -1;
                public int PlateMaxY = -1;

                public int Speed = -1;
                public int Class = -1;
                public string ClassString = null;
                public int SerialNumber = -1;

                public string Direction = null;
                public string NetTriggerID = null;

                public string PlateDescA = null;
                public string PlateDescB = null;
                public string AcquisitionMode = null;
                public string CameraSignature = null;
                public int ShutterMs = -1;
                public int Gain = -1;
                public int StroboMs = -1;

                public string VehicleType = null;

                public string DiagnosticDate = null;
                public string DiagnosticTime = null;
                public string DiagnosticStatus = null;
                public string DiagnosticString = null;
                public int TiltAngle = -1;
                public int RollAngle = -1;

                public string PlateHash = null;

                public int IDChanged = -1;
                public int IDDelayLastChangeMs = -1;
                public string IDEvent = null;
                public int ID0Status = -1;
                public int ID1Status = -1;
                public int ID2Status = -1;
                public int ID3Status = -1;
                public int ID0LogicDeltaMs = -1;
                public int ID1LogicDeltaMs = -1;
                public int ID2LogicDeltaMs = -1;
                public int ID3LogicDeltaMs = -1;
                /// <summary>
                /// The timestamp parts come from separate integer tags, independent of the Date and
                /// Time strings.
                /// </summary>
                public int Day = -1;
                public int Month = -1;
                public int Year = -1;
                public int Hours = -1;
                public int Minutes = -1;
                public int Seconds = -1;
                public int MilliSeconds = -1;
                /// <summary>
                /// Used by OnDecodedEvent as the key into dicCameras in the STANDARD path.
                /// </summary>
                public string SiteAddress = null;
                public int CharHeight = -1;
                public int CharWidth = -1;
                public string OcrScoreChar = null;
                public string Pos = null;
                public int OrigPlateMinX = -1;
                public int OrigPlateMinY = -1; 
                public int OrigPlateMaxX = -1;
                public int OrigPlateMaxY = -1;
                public int laneId = -1;

                //
                // PUBLIC READONLY FIELDS
                //
                public Bitmap ImageBW
                {
                    get { return _ImageBW; }
                }
                public Bitmap ImageCOL
                {
                    get { return _ImageCOL; }
                }
			
                /// <summary>
                /// Probes the buffer once per known tag. An Interpreter_ call that returns 0 is
                /// taken as found and its value is copied into the field; any other return leaves
                /// the field at its default.
                /// </summary>
                public DecodedResults(byte[] ReceivedBuffer, Encoding encoding)
                {
                    // Scratch out-values are reused across the probes but copied into a field only
                    // on a 0 result, so a value from one tag never fills a field whose tag is
                    // missing.
                    int val = 0;

                    string valStr = "";
                    byte[] metaData = null;

                    // images data acquisizione
                    if (BufferInterface.Interpreter_GetBuffer(out metaData, (int)Codes.VrcDataCode.TCP_MSG_TAG_IMAGE_BW_CODE, ReceivedBuffer) == 0)
                        _JpegBW = metaData;

                    // The colour image is read independently of the black-and-white one, so a
                    // message can carry either image, both or neither.
                    if (BufferInterface.Interpreter_GetBuffer(out metaData, (int)Codes.VrcDataCode.TCP_MSG_TAG_IMAGE_COL_CODE, ReceivedBuffer) == 0)
                        _JpegCOL = metaData;

                    // string data acquisizione
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_DATE_CODE, ReceivedBuffer, encoding) == 0)
                        Date = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_TIME_CODE, ReceivedBuffer, encoding) == 0)
                        Time = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_NETBIOSNAME_CODE, ReceivedBuffer, encoding) == 0)
                        NetBiosName = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_CODE, ReceivedBuffer, encoding) == 0)
                        Plate = valStr;
				
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_STRING_CODE, ReceivedBuffer, encoding) == 0)
                        PlateString = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_COUNTRY_CODE, ReceivedBuffer, encoding) == 0)
                        PlateCountry = valStr;
				
			        if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_STD_CODE, ReceivedBuffer, encoding) == 0)
                        PlateSTD = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_TRL_CODE, ReceivedBuffer, encoding) == 0)
                        PlateTRL = valStr;
				
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_ADR_CODE, ReceivedBuffer, encoding) == 0)				
                        PlateADR = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_IMAGENAME_CODE, ReceivedBuffer, encoding) == 0)
                        ImageName = valStr;
				
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_IMAGEPATH_CODE, ReceivedBuffer, encoding) == 0)
                        ImagePath = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_CLASS_STRING_CODE, ReceivedBuffer, encoding) == 0)
                        ClassString = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_DIRECTION_CODE, ReceivedBuffer, encoding) == 0)
                        Direction = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_NET_TRIG_ID_CODE, ReceivedBuffer, encoding) == 0)
                        NetTriggerID = valStr;
				
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_DESC_A_CODE, ReceivedBuffer, encoding) == 0)
                        PlateDescA = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_DESC_B_CODE, ReceivedBuffer, encoding) == 0)
                        PlateDescB = valStr;
				
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_ACQUISITION_MODE_CODE, ReceivedBuffer, encoding) == 0)
                        AcquisitionMode = valStr;

                    // This code comes from a differently named family but is read the same way as
                    // the others.
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.SC_DATA_CODE_CAMERA_SIGNATURE, ReceivedBuffer, encoding) == 0)
                        CameraSignature = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_VEHICLE_TYPE_CODE, ReceivedBuffer, encoding) == 0)
                        VehicleType = valStr;
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_DIAGNOSTIC_START_DATE, ReceivedBuffer, encoding) == 0)
                        DiagnosticDate = valStr;
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_DIAGNOSTIC_START_TIME, ReceivedBuffer, encoding) == 0)
                        DiagnosticTime = valStr;
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_DIAGNOSTIC_STATUS, ReceivedBuffer, encoding) == 0)
                        DiagnosticStatus = valStr;
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_DIAGNOSTIC_STRING, ReceivedBuffer, encoding) == 0)
                        DiagnosticString = valStr;

                    // Some tags are given as plain numbers instead of named codes; they are read
                    // the same way.
                    if (BufferInterface.Interpreter_GetString(out valStr, 14073, ReceivedBuffer, encoding) == 0)
                        PlateHash = valStr;
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_CHECK_ID_EVENT, ReceivedBuffer, encoding) == 0)
                        IDEvent = valStr;
                    // Needed for routing: without this tag, OnDecodedEvent delivers the result to
                    // no camera.
                    if (BufferInterface.Interpreter_GetString(out valStr, (int)Codes.VrcDataCode.TCP_MSG_TAG_SITE_ADDRESS, ReceivedBuffer, encoding) == 0)
                        SiteAddress = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, 14097, ReceivedBuffer, encoding) == 0)
                        OcrScoreChar = valStr;

                    if (BufferInterface.Interpreter_GetString(out valStr, 14098, ReceivedBuffer, encoding) == 0)
                        Pos = valStr;

                    // int data acquisizione
                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_NUM_READ_CODE, ReceivedBuffer) == 0)
                        NRead = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_OCRSCORE_CODE, ReceivedBuffer) == 0)
                        OCRScore = val;

                    // Character size fields use the same -1 default as the other integers.
                    if (BufferInterface.Interpreter_GetInt32(out val, 14113, ReceivedBuffer) == 0)
                        CharHeight = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, 14114, ReceivedBuffer) == 0)
                        CharWidth = val;
				
                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_TRANSIT_ID_CODE, ReceivedBuffer) == 0)
                        TransitID = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_MIN_X_CODE, ReceivedBuffer) == 0)
                        PlateMinX = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_MIN_Y_CODE, ReceivedBuffer) == 0)
                        PlateMinY = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_MAX_X_CODE, ReceivedBuffer) == 0)
                        PlateMaxX = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_PLATE_MAX_Y_CODE, ReceivedBuffer) == 0)
                        PlateMaxY = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, 14115, ReceivedBuffer) == 0)
                        OrigPlateMinX = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14116, ReceivedBuffer) == 0)
                        OrigPlateMinY = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14117, ReceivedBuffer) == 0)
                        OrigPlateMaxX = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14118, ReceivedBuffer) == 0)
                        OrigPlateMaxY = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_SPEED_CODE, ReceivedBuffer) == 0)
                        Speed = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_CLASS_CODE, ReceivedBuffer) == 0)
                        Class = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_BOARD_SN_CODE, ReceivedBuffer) == 0)
                        SerialNumber = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_SHUTTER_CODE, ReceivedBuffer) == 0)
                        ShutterMs = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_GAIN_CODE, ReceivedBuffer) == 0)
                        Gain = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_STROBO_CODE, ReceivedBuffer) == 0)
                        StroboMs = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_CAMERA_TILT_ANGLE, ReceivedBuffer) == 0)
                        TiltAngle = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_CAMERA_ROLL_ANGLE, ReceivedBuffer) == 0)
                        RollAngle = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_CHECK_ID_INDEX, ReceivedBuffer) == 0)
                        IDChanged = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, (int)Codes.VrcDataCode.TCP_MSG_TAG_CHECK_ID_DELAY_LAST_CHANGE, ReceivedBuffer) == 0)
                        IDDelayLastChangeMs = val;

                    if (BufferInterface.Interpreter_GetInt32(out val, 14062, ReceivedBuffer) == 0)
                        ID0Status = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14062, ReceivedBuffer) == 0)
                        ID1Status = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14062, ReceivedBuffer) == 0)
                        ID2Status = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14062, ReceivedBuffer) == 0)
                        ID3Status = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14074, ReceivedBuffer) == 0)
                        ID0LogicDeltaMs = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14075, ReceivedBuffer) == 0)
                        ID1LogicDeltaMs = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14076, ReceivedBuffer) == 0)
                        ID2LogicDeltaMs = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14077, ReceivedBuffer) == 0)
                        ID3LogicDeltaMs = val;

                    // Read here in year, month, day order; GetTextResult prints them day first.
                    if (BufferInterface.Interpreter_GetInt32(out val, 14068, ReceivedBuffer) == 0)
                        Year = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14067, ReceivedBuffer) == 0)
                        Month = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14066, ReceivedBuffer) == 0)
                        Day = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14069, ReceivedBuffer) == 0)
                        Hours = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14070, ReceivedBuffer) == 0)
                        Minutes = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14071, ReceivedBuffer) == 0)
                        Seconds = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14072, ReceivedBuffer) == 0)
                        MilliSeconds = val;
                    if (BufferInterface.Interpreter_GetInt32(out val, 14086, ReceivedBuffer) == 0)
                        laneId = val;
                }

                /// <summary>
                /// Builds one "LABEL : value" line per present field, each ending in CRLF, and
                /// leaves absent fields out, so a message with no known tags gives an empty string.
                /// For example, Plate "AB123" and OCRScore 87 with nothing else give "PLATE :
                /// AB123\r\nOCR SCORE : 87\r\n".
                /// </summary>
                public string GetTextResult()
                {
                    // Built by repeated concatenation; each append copies the whole string so far.
                    string strDecodeData = "";
                    // IsNullOrEmpty also drops tags that were present but carried an empty string.
                    if (!string.IsNullOrEmpty(Date))
                    {
                        strDecodeData += "DATE : " + Date + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(Time))
                    {
                        strDecodeData += "TIME : " + Time + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(NetBiosName))
                    {
                        strDecodeData += "NETBIOSNAME : " + NetBiosName + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(Plate))
                    {
                        strDecodeData += "PLATE : " + Plate + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(PlateString))
                    {
                        strDecodeData += "PLATE STRING : " + PlateString + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(PlateCountry))
                    {
                        strDecodeData += "PLATE COUNTRY : " + PlateCountry + "\r\n";
                    }			
                    if (!string.IsNullOrEmpty(PlateSTD))
                    {
                        strDecodeData += "PLATE STD : " + PlateSTD + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(PlateTRL))
                    {
                        strDecodeData += "PLATE TRL : " + PlateTRL + "\r\n";
                    }					
                    if (!string.IsNullOrEmpty(PlateADR))
                    {
                        strDecodeData += "PLATE ADR : " + PlateADR + "\r\n";
                    }
                    // -1 is the absent marker, so a -1 sent by the camera is left out as well.
                    if (NRead != -1)
                    {
                        strDecodeData += "NREAD : " + NRead + "\r\n";
                    }
                    if (OCRScore != -1)
                    {
                        strDecodeData += "OCR SCORE : " + OCRScore + "\r\n";
                    }
                    // The output order is fixed by this method rather than by field declaration
                    // order: character size comes before the image path here.
                    if (CharHeight != -1)
                    {
                        strDecodeData += "Char Height : " + CharHeight + "\r\n";
                    }
                    if (CharWidth != -1)
                    {
                        strDecodeData += "Char Width : " + CharWidth + "\r\n";
                    }
                    // The path is printed before the name.
                    if (!string.IsNullOrEmpty(ImagePath))
                    {
                        strDecodeData += "IMAGEPATH : " + ImagePath + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(ImageName))
                    {
                        strDecodeData += "IMAGENAME : " + ImageName + "\r\n";
                    }
                    if (TransitID != -1)
                    {
                        strDecodeData += "TRANSIT ID : " + TransitID + "\r\n";
                    }
                    if (PlateMinX != -1)
                    {
                        strDecodeData += "PLATE MIN X : " + PlateMinX + "\r\n";
                    }
                    if (PlateMinY != -1)
                    {
                        strDecodeData += "PLATE MIN Y : " + PlateMinY + "\r\n";
                    }
                    if (PlateMaxX != -1)
                    {
                        strDecodeData += "PLATE MAX X : " + PlateMaxX + "\r\n";
                    }
                    if (PlateMaxY != -1)
                    {
                        strDecodeData += "PLATE MAX Y : " + PlateMaxY + "\r\n";
                    }
                    if (OrigPlateMinX != -1)
                    {
                        strDecodeData += "ORIG PLATE MIN X : " + OrigPlateMinX + "\r\n";
                    }
                    if (OrigPlateMinY != -1)
                    {
                        strDecodeData += "ORIG PLATE MIN Y : " + OrigPlateMinY + "\r\n";
                    }
                    if (OrigPlateMaxX != -1)
                    {
                        strDecodeData += "ORIG PLATE MAX X : " + OrigPlateMaxX + "\r\n";
                    }
                    if (OrigPlateMaxY != -1)
                    {
                        strDecodeData += "ORIG PLATE MAX Y : " + OrigPlateMaxY + "\r\n";
                    }
                    if (Speed != -1)
                    {
                        strDecodeData += "SPEED : " + Speed + "\r\n";
                    }
                    if (Class != -1)
                    {
                        strDecodeData += "CLASS : " + Class + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(ClassString))
                    {
                        strDecodeData += "CLASS STRING : " + ClassString + "\r\n";
                    }
                    if (SerialNumber != -1)
                    {
                        strDecodeData += "SERIAL NUMBER : " + SerialNumber + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(Direction))
                    {
                        strDecodeData += "DIRECTION : " + Direction + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(NetTriggerID))
                    {
                        strDecodeData += "NET TRIGGER ID : " + NetTriggerID + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(PlateDescA))
                    {
                        strDecodeData += "PLATE DESC A : " + PlateDescA + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(PlateDescB))
                    {
                        strDecodeData += "PLATE DESC B : " + PlateDescB + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(AcquisitionMode))
                    {
                        strDecodeData += "ACQUISITION MODE : " + AcquisitionMode + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(CameraSignature))
                    {
                        strDecodeData += "CAMERA SIGNATURE : " + CameraSignature + "\r\n";
                    }
                    if (ShutterMs != -1)
                    {
                        strDecodeData += "SHUTTER MS : " + ShutterMs + "\r\n";
                    }
                    if (Gain != -1)
                    {
                        strDecodeData += "GAIN : " + Gain + "\r\n";
                    }
                    if (StroboMs != -1)
                    {
                        strDecodeData += "STROBO MS : " + StroboMs + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(VehicleType))
                    {
                        strDecodeData += "VEHICLE TYPE : " + VehicleType + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(DiagnosticDate))
                    {
                        strDecodeData += "DIAGNOSTIC DATE : " + DiagnosticDate + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(DiagnosticTime))
                    {
                        strDecodeData += "DIAGNOSTIC TIME : " + DiagnosticTime + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(DiagnosticStatus))
                    {
                        strDecodeData += "DIAGNOSTIC STATUS : " + DiagnosticStatus + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(DiagnosticString))
                    {
                        strDecodeData += "DIAGNOSTIC STRING : " + DiagnosticString + "\r\n";
                    }
                    if (TiltAngle != -1)
                    {
                        strDecodeData += "TILT : " + TiltAngle + "\r\n";
                    }
                    if (RollAngle != -1)
                    {
                        strDecodeData += "ROLL : " + RollAngle + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(PlateHash))
                    {
                        strDecodeData += "PLATE HASH : " + PlateHash + "\r\n";
                    }
                    if (IDChanged != -1)
                    {
                        strDecodeData += "ID CHANNEL : " + IDChanged + "\r\n";
                    }
                    if (IDDelayLastChangeMs != -1)
                    {
                        strDecodeData += "ID DELAY LAST CHANGE MS : " + IDDelayLastChangeMs + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(IDEvent))
                    {
                        strDecodeData += "ID EVENT : " + IDEvent + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(SiteAddress))
                    {
                        strDecodeData += "SITE_ADDRESS : " + SiteAddress + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(OcrScoreChar))
                    {
                        strDecodeData += "OCRSCORE_CHAR : " + OcrScoreChar + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(Pos))
                    {
                        strDecodeData += "POS : " + Pos + "\r\n";
                    }
                    // The per-ID values come after the text fields, followed by the timestamp
                    // parts starting with the day.
                    if (ID0Status != -1)
                    {
                        strDecodeData += "ID 0 STATUS : " + ID0Status + "\r\n";
                    }
                    if (ID1Status != -1)
                    {
                        strDecodeData += "ID 1 STATUS : " + ID1Status + "\r\n";
                    }
                    if (ID2Status != -1)
                    {
                        strDecodeData += "ID 2 STATUS : " + ID2Status + "\r\n";
                    }
                    if (ID3Status != -1)
                    {
                        strDecodeData += "ID 3 STATUS : " + ID3Status + "\r\n";
                    }
                    if (ID0LogicDeltaMs != -1)
                    {
                        strDecodeData += "ID 0 LOGIC DELTA MS : " + ID0LogicDeltaMs + "\r\n";
                    }
                    if (ID1LogicDeltaMs != -1)
                    {
                        strDecodeData += "ID 1 LOGIC DELTA MS : " + ID1LogicDeltaMs + "\r\n";
                    }
                    if (ID2LogicDeltaMs != -1)
                    {
                        strDecodeData += "ID 2 LOGIC DELTA MS : " + ID2LogicDeltaMs + "\r\n";
                    }
                    if (ID3LogicDeltaMs != -1)
                    {
                        strDecodeData += "ID 3 LOGIC DELTA MS : " + ID3LogicDeltaMs + "\r\n";
                    }
                    if (Day != -1)
                    {
                        strDecodeData += "Day : " + Day + "\r\n";
                    }
                    if (Month != -1)
                    {
                        strDecodeData += "Month: " + Month + "\r\n";
                    }
                    if (Year != -1)
                    {
                        strDecodeData += "Year : " + Year + "\r\n";
                    }
                    if (Hours != -1)
                    {
                        strDecodeData += "Hours : " + Hours + "\r\n";
                    }
                    if (Minutes != -1)
                    {
                        strDecodeData += "Minutes : " + Minutes + "\r\n";
                    }
                    if (Seconds != -1)
                    {
                        strDecodeData += "Seconds : " + Seconds + "\r\n";
                    }
                    if (MilliSeconds != -1)
                    {
                        strDecodeData += "MilliSeconds : " + MilliSeconds + "\r\n";
                    }
                    // Lane is the last line of the output.
                    if (laneId != -1)
                    {
                        strDecodeData += "LANE_ID : " + laneId + "\r\n";
                    }
                    return strDecodeData;
                }
            }
        }
        //
        // PRIVATE FIELDS
        //
        private string localIP;
        /// <summary>
        /// Stored as ushort; the constructor parameter is ushort too, so values above 65535 cannot
        /// be passed.
        /// </summary>
        private ushort localPort;
        /// <summary>
        /// Milliseconds narrowed from the int given to the constructor; used as the socket receive
        /// timeout.
        /// </summary>
        private ushort timeoutMs;
        /// <summary>
        /// Backing field for Protocol, set once in the constructor.
        /// </summary>
        private ReceiverProtocol _protocol;
        /// <summary>
        /// Kept alongside _serverStopped as the callbacks handed to VRCReceiver for the life of
        /// this object.
        /// </summary>
        private VRCReceiver.ReceivedEventHandler _receivedEvent;
        private VRCReceiver.ServerStoppedEventHandler _serverStopped;
    }
}
