/*
 * Listens for incoming connections on a local endpoint and hands each message received over them
 * to a handler as a byte array. Start opens the native listener and launches a thread that accepts
 * connections. Each accepted connection gets its own thread, which polls for messages and raises
 * the received event on that thread. Stop sets a volatile flag, waits for the accept thread and
 * closes the listener. Both handlers can be attached only through the constructor, since the
 * events are private.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using ntcpsdk.NET.Base;

namespace ntcpsdk.NET
{
    public class VRCReceiver
    {
        string LocalIP = "";
        UInt16 LocalPort;
        int TimeoutMs;

        /// <summary>
        /// Read by the accept loop on another thread; it is volatile so the loop sees the change
        /// made by Stop.
        /// </summary>
        volatile bool _stop_thread;
        IntPtr vrc_receiver = IntPtr.Zero;
        Thread _receiver_thread;

        // ReceivedEvent
        public delegate void ReceivedEventHandler(object sender, ReceivedEventArgs e);
        private event ReceivedEventHandler ReceivedEvent;
        public class ReceivedEventArgs : EventArgs
        {
            private Byte[] _ReceivedBuffer;
            public Byte[] ReceivedBuffer
            {
                get { return this._ReceivedBuffer; }
            }

            public ReceivedEventArgs(Byte[] ReceivedBuffer)
            {
                this._ReceivedBuffer = ReceivedBuffer;
            }

            /// <summary>
            /// Copies only the first length bytes; Array.Copy throws if length exceeds the source
            /// array.
            /// </summary>
            public ReceivedEventArgs(Byte[] ReceivedBuffer, int length)
            {
                Byte[] tmpBuffer = new Byte[length];
                Array.Copy(ReceivedBuffer, tmpBuffer, length);
                this._ReceivedBuffer = tmpBuffer;
            }
        }
        protected virtual void OnReceivedEvent(ReceivedEventArgs e)
        {
            if (ReceivedEvent != null)
                ReceivedEvent(this, e);
        }

        //ServerStopped
        public delegate void ServerStoppedEventHandler(object sender, EventArgs e);
        private event ServerStoppedEventHandler ServerStopped;
        protected virtual void OnServerStopped(EventArgs e)
        {
            if (ServerStopped != null)
                ServerStopped(this, e);
        }
       

        public VRCReceiver(string localIP, UInt16 localPort, int timeoutMs, ReceivedEventHandler receivedEvent, ServerStoppedEventHandler serverStopped)
        {
            LocalIP = localIP;
            LocalPort = localPort;
            TimeoutMs = timeoutMs;

            if (receivedEvent != null)
                this.ReceivedEvent += receivedEvent;

            if (serverStopped != null)
                this.ServerStopped += serverStopped;
        }

        /// <summary>
        /// On success the handle is handed to the new thread as its state; on failure the native
        /// error in retValue is returned and no thread starts.
        /// </summary>
        public int Start()
        {
            int retValue = 0;

            vrc_receiver = WrapperNTCP.VrcReceiver.vrcReceiver_Open(LocalIP, LocalPort, TimeoutMs, ref retValue);

            if (vrc_receiver != IntPtr.Zero)
            {
                _stop_thread = false;
                _receiver_thread = new Thread(new ParameterizedThreadStart(ReceiverThread));
                _receiver_thread.Start(vrc_receiver);

                return (int)NtcpError.NTCP_OK;
            }

            return retValue;
        }

        /// <summary>
        /// Joins only the accept thread. Connection threads do not read the stop flag and end on
        /// their own when retrieval fails. Returns 0 when nothing was opened.
        /// </summary>
        public int Stop()
        {
            if (vrc_receiver != IntPtr.Zero)
            {
                _stop_thread = true;
                _receiver_thread.Join();
                return WrapperNTCP.VrcReceiver.vrcReceiver_Close(ref vrc_receiver);
            }

            return 0;
        }

        void ReceiverThread(object state)
        {
            IntPtr l_vrc_receiver = (IntPtr)state;
            IntPtr accepted_connection = IntPtr.Zero;
            int retValue=0;

            Console.WriteLine("ReceiverThread STARTED");

            // Polls every 10 ms. When no handle comes back, NTCP_ERR_NO_CONNECTION_AVAILABLE just
            // loops again, while any other error raises ServerStopped and ends the thread. A
            // returned handle goes to a new connection thread.
            while (!_stop_thread)
            {
                Thread.Sleep(10);
                accepted_connection = WrapperNTCP.VrcReceiver.vrcReceiver_WaitConnection(l_vrc_receiver, ref retValue);
                if (accepted_connection != IntPtr.Zero || retValue != (int)NtcpError.NTCP_ERR_NO_CONNECTION_AVAILABLE)
                {
                    if (accepted_connection == IntPtr.Zero)
                    {
                        OnServerStopped(new EventArgs());
                        return;
                    }

                    //Connection thread
                    Thread thread = new Thread(new ParameterizedThreadStart(ConnectionThread));
                    thread.Start(accepted_connection);
                    
                }
            }
        }

        void ConnectionThread(object state)
        {
            IntPtr l_accepted_connection = (IntPtr)state;
            IntPtr rcv_buffer = IntPtr.Zero;
            int retValue = 0;
            int rcv_buffer_size = 0;

            Console.WriteLine("ConnectionThread STARTED");

            while (true)
            {
                Thread.Sleep(10);
                rcv_buffer = IntPtr.Zero;
                rcv_buffer_size = 0;
                // The loop continues on NTCP_ERR_NO_NEW_MESSAGES and stops on any other non-OK
                // result, after which the connection is closed.
                retValue = WrapperNTCP.VrcReceiver.vrcReceiver_RetrieveEventFromConnection(l_accepted_connection, ref rcv_buffer, ref rcv_buffer_size);

                if (retValue == (int)NtcpError.NTCP_ERR_NO_NEW_MESSAGES)
                    continue;

                if (retValue != (int)NtcpError.NTCP_OK)
                    break;


                // The message is copied into managed memory and the native buffer freed before
                // handlers run, so handlers may keep the array.
                Byte[] tmpBuffer = new Byte[rcv_buffer_size];
                Marshal.Copy(rcv_buffer, tmpBuffer, 0, rcv_buffer_size);
                WrapperNTCP.VrcClient.vrc_free(ref rcv_buffer);
                OnReceivedEvent(new ReceivedEventArgs(tmpBuffer)); 
            }

            WrapperNTCP.VrcReceiver.vrcReceiver_CloseAcceptedConnection(ref l_accepted_connection);
        }
    }
}
