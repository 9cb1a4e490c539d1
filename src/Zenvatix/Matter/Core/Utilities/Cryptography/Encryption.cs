/*
 * Encrypts an outgoing payload with AES-CCM and a 128-bit tag. EncryptPayload turns the counter,
 * session id and node ids into bytes and builds a 13-byte nonce and a 24-byte associated-data
 * block. It then hands both to EncryptData, which runs Bouncy Castle's CCM and returns the
 * ciphertext followed by the tag.
 */
using System;
using System.Linq;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

namespace Zenvatix.Matter.Core.Utilities.Cryptography
{
    internal static class Encryption
    {
        private const int TAG_LENGTH_BITS = 128;

        internal static byte[] EncryptPayload(
            byte[] payload,
            byte[] i2rKey,
            uint messageCounterParam,
            ushort sessionIdParam,
            ulong destinationNodeId = 0,
            ulong sourceNodeId = 0,
            byte messageFlags = 0x05)
        {
            if (payload == null) throw new ArgumentNullException(nameof(payload));
            if (i2rKey == null) throw new ArgumentNullException(nameof(i2rKey));

            // 1. Nonce 구조(Header) 바이트 배열 생성
            byte[] session_id_type = new byte[1];
            
            // 시퀀스/메시지 카운터를 Little-Endian 바이트 배열로 변환
            byte[] counterBytes = BitConverter.GetBytes(messageCounterParam);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(counterBytes);
            }
            
            byte[] source_node_id = new byte[8]; // 기본: 모든 바이트 0

            // A zero id keeps the eight zero bytes, so passing 0 and omitting the argument give
            // the same nonce.
            if (sourceNodeId != 0)
            {
                // Node ids are little-endian, as in the message header.
                source_node_id = BitConverter.GetBytes(sourceNodeId);
            }

            // The nonce is one zero byte (session_id_type), 4 counter bytes and 8 source-id bytes,
            // 13 bytes in all. The same zero byte reappears as the fourth field of the associated
            // data.
            byte[] nonceBytes = session_id_type.Concat(counterBytes).Concat(source_node_id).ToArray();

            // 2. 추가 인증 데이터(Additional Data) 바이트 배열 생성
            
            // Session ID를 Little-Endian 바이트 배열로 변환
            byte[] sessionBytes = BitConverter.GetBytes(sessionIdParam);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(sessionBytes);
            }

            byte[] destination_node_id = new byte[8]; // 기본: 모든 바이트 0

            if (destinationNodeId != 0)
            {
                destination_node_id = BitConverter.GetBytes(destinationNodeId);
            }

            // The associated data is flags(1) + session(2) + zero byte(1) + counter(4) + source(8)
            // + destination(8) = 24 bytes. messageFlags is used as given and is not derived from
            // the node ids.
            byte[] additionalBytes = new byte[1] { messageFlags }
                .Concat(sessionBytes)
                .Concat(session_id_type)
                .Concat(counterBytes)
                .Concat(source_node_id)
                .Concat(destination_node_id)
                .ToArray();

            // 3. AES-CCM 암호화 수행
            byte[] encryptedPayload = EncryptData(i2rKey, payload, nonceBytes, additionalBytes);

            return encryptedPayload; 
        }

        internal static byte[] EncryptData(byte[] key, byte[] data, byte[] nonce, byte[] additional)
        {
            var cipher = new CcmBlockCipher(new AesEngine());
            var parameters = new AeadParameters(
                new KeyParameter(key),
                TAG_LENGTH_BITS,
                nonce,
                additional);

            cipher.Init(true, parameters);
            // Output holds the ciphertext plus the 16-byte tag, so a 20-byte payload yields 36
            // bytes. DoFinal writes its output after the bytes ProcessBytes already produced.
            byte[] output = new byte[cipher.GetOutputSize(data.Length)];
            var processed = cipher.ProcessBytes(data, 0, data.Length, output, 0);
            cipher.DoFinal(output, processed);

            return output;
        }
    }
}
