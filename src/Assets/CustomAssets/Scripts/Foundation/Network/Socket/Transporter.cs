using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;

namespace Assets.CustomAssets.Scripts.Foundation.Network.Socket
{
    /// <summary>
    /// Carries CmdWrappers over a connected TCP stream, each preceded by its length as a varint. A
    /// thread reads the stream into a queue; a coroutine hands what arrived to the game on the main
    /// thread and, once the other side has closed, reports that.
    /// </summary>
    public class Transporter
    {
        public static event Action<string, string, string> FabricLog;

        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly Action<CmdWrapper> _onMessage;
        private readonly Action _onClosed;
        private readonly ConcurrentQueue<CmdWrapper> _received = new ConcurrentQueue<CmdWrapper>();
        private volatile Exception _readError;
        private bool _closed;

        public Transporter(TcpClient client, Action<CmdWrapper> onMessage, Action onClosed)
        {
            _client = client;
            _stream = client.GetStream();
            _onMessage = onMessage;
            _onClosed = onClosed;
            new Thread(Read) { IsBackground = true }.Start();
            Utility.UtilityStartCoroutine(Dispatch());
        }

        public void Send(CmdWrapper cmd)
        {
            if (_closed)
            {
                return;
            }
            try
            {
                cmd.WriteDelimitedTo(_stream);
            }
            catch (IOException)
            {
                // The reading thread meets the same broken stream and the closing is reported from there.
            }
        }

        /// <summary>
        /// Closes from this side: nothing more is handed on, and no closing is reported.
        /// </summary>
        public void Close()
        {
            _closed = true;
            _client.Close();
        }

        private void Read()
        {
            try
            {
                while (true)
                {
                    _received.Enqueue(CmdWrapper.Parser.ParseDelimitedFrom(_stream));
                }
            }
            catch (Exception e)
            {
                _readError = e;
            }
        }

        private IEnumerator Dispatch()
        {
            while (!_closed)
            {
                // Read before draining: everything the thread queued before it stopped is handed on first.
                var readError = _readError;
                CmdWrapper cmd;
                while (!_closed && _received.TryDequeue(out cmd))
                {
                    _onMessage(cmd);
                }
                if (readError != null && !_closed)
                {
                    Close();
                    if (FabricLog != null)
                    {
                        FabricLog("Network", readError.Message, readError.StackTrace);
                    }
                    _onClosed();
                }
                yield return null;
            }
        }
    }
}
