using System;
using Zenvatix.Matter.Core.Utilities.MessageFrames;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;

namespace Zenvatix.Matter.Core.Pase.Messages
{
	public class PbkdfParamResp
	{
		public byte[] Payload
		{
			get; set;
		}
		/// <summary>
		/// 32 bytes - initiator's random value
		/// </summary>
		public byte[] InitiatorRandom
		{
			get;
			set;
		}

		/// <summary>
		/// 32 bytes - responder's random value
		/// </summary>
		public byte[] ResponderRandom
		{
			get;
			set;
		}

		/// <summary>
		/// Session ID assigned by responder
		/// </summary>
		public ushort ResponderSessionId
		{
			get;
			set;
		}

		/// <summary>
		/// PBKDF iterations to be used by initiator
		/// </summary>
		public uint Iterations
		{
			get;
			set;
		}

		/// <summary>
		/// Salt used for PBKDF computation
		/// </summary>
		public byte[] Salt
		{
			get;
			set;
		}

		#region DTO Properties (Data Transfer Object)

		public MessageFrame Frame
		{
			get; set;
		}
		#endregion
		/// <summary>
		/// The payload is parsed in the constructor, so a malformed frame throws here. The frame
		/// and its payload must not be null.
		/// </summary>
		public PbkdfParamResp(MessageFrame frame)
		{
			Frame = frame;
			Payload = Frame.Payload.PayloadBytes;
			GetValues();
		}
		public void GetValues()
		{
			ATlvContainer container = Frame.Payload.PayloadStructure;
			// The responder session id is under tag 3. Tag 4 must be a container holding the
			// iterations under tag 1 and the salt under tag 2. If it is missing or is not a
			// container, a plain Exception is thrown.
			ResponderSessionId = TlvConverter.ConvertToUshort(container.GetTlvElement(3));
			var sequence = container.GetTlvElement(4) as ATlvContainer;
			if (sequence == null)
				throw new Exception("No pbkdf Params");
			Iterations = TlvConverter.ConvertToUint(sequence.GetTlvElement(1));
			Salt = TlvConverter.ConvertToByteArray(sequence.GetTlvElement(2));

		}
		/// <summary>
		/// Validates the PBKDF parameter response structure
		/// </summary>
		/// <exception cref="ArgumentException">Thrown when validation fails</exception>
		public void Validate()
		{
			// Validate initiator random
			if (InitiatorRandom == null || InitiatorRandom.Length != 32)
				throw new ArgumentException($"InitiatorRandom must be exactly {32} bytes", nameof(InitiatorRandom));

			// Validate responder random
			if (ResponderRandom == null || ResponderRandom.Length != 32)
				throw new ArgumentException($"ResponderRandom must be exactly {32} bytes", nameof(ResponderRandom));

			// Validate session ID (cannot be 0)
			if (ResponderSessionId == 0)
				throw new ArgumentException("ResponderSessionId cannot be 0", nameof(ResponderSessionId));
		}
	}
}
