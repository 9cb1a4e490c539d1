// Stand-in Matter device: the UDP transport. It decodes each datagram (decrypting secured ones with
// the session's I2R key), hands it to the secure channel or the interaction model, and sends every
// message from its one socket: a reply to where its request came from, and a session's unsolicited
// messages to the address that session last spoke from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Connection.Protocol;
using Zenvatix.Matter.Core.Utilities.Icd;
using Zenvatix.Matter.Core.Utilities.MessageFrames;

namespace MatterDevice
{
    internal sealed class Session
    {
        public ushort LocalId;
        public ushort PeerId;
        public byte[] I2R;
        public byte[] R2I;
        public byte[] AttestationChallenge;
        /// <summary>The device's own node id for a CASE session, 0 for PASE.</summary>
        public ulong NodeId;
        /// <summary>The controller's node id for a CASE session, 0 for PASE: the nonce of what it sends.</summary>
        public ulong PeerNodeId;
        /// <summary>The address the controller last spoke from on this session.</summary>
        public IPEndPoint Peer;
    }

    /// <summary>One received message, decoded.</summary>
    internal sealed class Incoming
    {
        public Session Session;
        public byte[] SourceNodeId;
        public uint Counter;
        public ushort ExchangeId;
        public ushort Protocol;
        public byte Opcode;
        public byte[] Body;
        public IPEndPoint From;
    }

    internal sealed class Node
    {
        public const ushort SecureChannelProtocol = 0;
        public const ushort InteractionModel = 1;

        private readonly UdpClient _socket;
        private readonly object _lock = new object();
        private readonly Dictionary<ushort, Session> _sessions = new Dictionary<ushort, Session>();
        private uint _counter = (uint)RandomNumberGenerator.GetInt32(1, int.MaxValue);
        private ushort _exchangeId = (ushort)RandomNumberGenerator.GetInt32(0x8000, 0xC000);
        private uint _checkInCounter;

        public Node(DeviceOptions options)
        {
            _socket = new UdpClient(new IPEndPoint(options.Address, options.Port));
        }

        public Func<Incoming, Task> OnSecureChannel { get; set; }
        public Func<Incoming, Task> OnInteractionModel { get; set; }

        public async Task Run()
        {
            while (true)
            {
                UdpReceiveResult received = await _socket.ReceiveAsync();
                try
                {
                    Incoming message = Decode(received.Buffer);
                    if (message == null)
                        continue;
                    message.From = received.RemoteEndPoint;
                    if (message.Session != null)
                        message.Session.Peer = message.From;
                    await (message.Protocol == InteractionModel ? OnInteractionModel : OnSecureChannel)(message);
                }
                catch (Exception e)
                {
                    Console.WriteLine("device: dropped a message: " + e.Message);
                }
            }
        }

        public ushort NewSessionId()
        {
            lock (_lock)
            {
                ushort id;
                do
                    id = (ushort)RandomNumberGenerator.GetInt32(1, ushort.MaxValue);
                while (_sessions.ContainsKey(id));
                return id;
            }
        }

        public void AddSession(Session session)
        {
            lock (_lock)
                _sessions[session.LocalId] = session;
        }

        /// <summary>An exchange id for a device-initiated exchange, apart from the controller's.</summary>
        public ushort NewExchangeId()
        {
            lock (_lock)
                return _exchangeId++;
        }

        private Incoming Decode(byte[] data)
        {
            var frame = new MessageFrame(data);
            var message = new Incoming
            {
                SourceNodeId = frame.SourceNodeId,
                Counter = BitConverter.ToUInt32(frame.MessageCounter),
            };
            byte[] payload = frame.Payload.FullPayloadBytes;
            ushort sessionId = BitConverter.ToUInt16(frame.SessionId);
            if (sessionId != 0)
            {
                lock (_lock)
                    if (!_sessions.TryGetValue(sessionId, out message.Session))
                    {
                        Console.WriteLine($"device: no session {sessionId}");
                        return null;
                    }
                int headerLength = data.Length - payload.Length;
                byte[] nonce = data.Skip(3).Take(5).Concat(BitConverter.GetBytes(message.Session.PeerNodeId)).ToArray();
                byte[] plaintext = new byte[payload.Length - 16];
                using (var ccm = new AesCcm(message.Session.I2R))
                    ccm.Decrypt(nonce, payload.AsSpan(0, plaintext.Length), payload.AsSpan(plaintext.Length), plaintext, data.AsSpan(0, headerLength));
                payload = plaintext;
            }
            var exchangeFlags = (ExchangeFlags)payload[0];
            int position = exchangeFlags.HasFlag(ExchangeFlags.V) ? 6 : 4;
            message.Opcode = payload[1];
            message.ExchangeId = BitConverter.ToUInt16(payload, 2);
            message.Protocol = BitConverter.ToUInt16(payload, position);
            position += 2 + (exchangeFlags.HasFlag(ExchangeFlags.A) ? 4 : 0);
            message.Body = payload[position..];
            return message;
        }

        /// <summary>Answers a request on its exchange, with the ack piggy-backed.</summary>
        public Task Reply(Incoming request, byte opcode, byte[] body) =>
            Send(request.From, request.Session, request.SourceNodeId, request.ExchangeId, request.Protocol, opcode, body, request.Counter, ExchangeFlags.None);

        /// <summary>
        /// An ICD check-in to the controller of the latest CASE session: an unsecured message on a
        /// new exchange that asks for no ack, its counter one up on each check-in.
        /// </summary>
        public Task CheckIn(byte[] key)
        {
            Session caseSession;
            lock (_lock)
                caseSession = _sessions.Values.LastOrDefault(session => session.NodeId != 0 && session.Peer != null);
            if (caseSession == null)
            {
                Console.WriteLine("device: no CASE session to check in on");
                return Task.CompletedTask;
            }
            byte[] payload = CheckInMessage.Generate(key, ++_checkInCounter);
            Console.WriteLine($"device: check-in {_checkInCounter} sent");
            return Send(caseSession.Peer, null, null, NewExchangeId(), SecureChannelProtocol, (byte)OpCodes.IcdCheckIn, payload, null, ExchangeFlags.I);
        }

        /// <summary>
        /// Sends one message. Unsecured replies carry the request's source node id as destination;
        /// secured ones are encrypted with R2I and a nonce holding the device's node id (0 for PASE),
        /// little-endian.
        /// </summary>
        public async Task Send(IPEndPoint to, Session session, byte[] destination, ushort exchangeId, ushort protocol, byte opcode,
            byte[] body, uint? ackedCounter, ExchangeFlags exchangeFlags)
        {
            uint counter;
            lock (_lock)
                counter = _counter++;
            var flags = (ackedCounter.HasValue ? ExchangeFlags.A : 0) | exchangeFlags;
            var payload = new MemoryStream();
            payload.WriteByte((byte)flags);
            payload.WriteByte(opcode);
            payload.Write(BitConverter.GetBytes(exchangeId));
            payload.Write(BitConverter.GetBytes(protocol));
            if (ackedCounter.HasValue)
                payload.Write(BitConverter.GetBytes(ackedCounter.Value));
            payload.Write(body);

            var header = new MemoryStream();
            bool withDestination = session == null && destination != null;
            header.WriteByte((byte)(withDestination ? MessageFlags.DSIZ8 : MessageFlags.None));
            header.Write(BitConverter.GetBytes(session?.PeerId ?? (ushort)0));
            header.WriteByte(0);
            header.Write(BitConverter.GetBytes(counter));
            if (withDestination)
                header.Write(destination);

            byte[] bytes = payload.ToArray();
            if (session != null)
            {
                byte[] nonce = new byte[] { 0 }.Concat(BitConverter.GetBytes(counter)).Concat(BitConverter.GetBytes(session.NodeId)).ToArray();
                byte[] sealedPayload = new byte[bytes.Length + 16];
                using (var ccm = new AesCcm(session.R2I))
                    ccm.Encrypt(nonce, bytes, sealedPayload.AsSpan(0, bytes.Length), sealedPayload.AsSpan(bytes.Length), header.ToArray());
                bytes = sealedPayload;
            }
            byte[] datagram = header.ToArray().Concat(bytes).ToArray();
            await _socket.SendAsync(datagram, datagram.Length, to);
        }
    }
}
