// Stand-in Matter device: endpoint 0, the root node. Descriptor, Basic Information, General
// Commissioning and Operational Credentials, with the commissioning commands the controller sends.
using System;
using System.Linq;
using Zenvatix.Matter.Core.Utilities.Serialisation.Tlv;
using static MatterDevice.DataModel;

namespace MatterDevice
{
    internal static class RootEndpoint
    {
        public static void Add(DataModel model, Fabric fabric, DeviceOptions options)
        {
            var descriptor = model.Add(0, 0x001D, "Descriptor",
                (0x00, Array(null, Struct(U(0x0016, 0), U(1, 1)))),
                (0x01, Array(null, U(0x1D), U(0x28), U(0x30), U(0x3E))), (0x03, Array(null, U(1))));

            var basic = model.Add(0, 0x0028, "BasicInformation",
                (0x02, U(options.VendorId)), (0x03, S("Stand-in Device")), (0x04, U(options.ProductId)),
                (0x12, S(Convert.ToHexString(Guid.NewGuid().ToByteArray()))));

            var general = model.Add(0, 0x0030, "GeneralCommissioning",
                (0x01, Struct(U(60, 0), U(900, 1))), (0x04, B(true)));
            // ArmFailSafe and CommissioningComplete only reply with a success response in this
            // stub, where a Matter device also arms and disarms its fail-safe timer.
            general.Invoke = (command, fields, request) => command switch
            {
                0x00 => CommandResult.Response(0x01, U(0, 0), S("", 1)),
                0x04 => CommandResult.Response(0x05, U(0, 0), S("", 1)),
                _ => CommandResult.Failure(0x81),
            };

            var credentials = model.Add(0, 0x003E, "OperationalCredentials",
                (0x02, U(5)), (0x03, U(0)));
            credentials.Invoke = (command, fields, request) =>
            {
                switch (command)
                {
                    case 0x02: // CertificateChainRequest: 1 DAC, 2 PAI
                        return CommandResult.Response(0x03, O(Field(fields, 0).ConvertToUlong() == 1 ? fabric.Dac : fabric.Pai, 0));
                    case 0x00: // AttestationRequest
                    {
                        byte[] elements = TlvSerialiser.Serialise(Struct(O(fabric.CertificationDeclaration, 1),
                            O(Field(fields, 0).ConvertToByteArray(), 2), U(0, 3)));
                        return CommandResult.Response(0x01, O(elements, 0),
                            O(fabric.SignWithDac(elements.Concat(request.Session.AttestationChallenge).ToArray()), 1));
                    }
                    case 0x04: // CSRRequest
                    {
                        byte[] nocsr = TlvSerialiser.Serialise(Struct(O(fabric.CreateCsr(), 1), O(Field(fields, 0).ConvertToByteArray(), 2)));
                        return CommandResult.Response(0x05, O(nocsr, 0),
                            O(fabric.SignWithDac(nocsr.Concat(request.Session.AttestationChallenge).ToArray()), 1));
                    }
                    case 0x0B: // AddTrustedRootCertificate
                        fabric.AddTrustedRoot(Field(fields, 0).ConvertToByteArray());
                        Console.WriteLine("device: trusted root installed");
                        return CommandResult.Success;
                    case 0x06: // AddNOC
                        if (!fabric.AddNoc(Field(fields, 0).ConvertToByteArray(), Field(fields, 2).ConvertToByteArray()))
                            return CommandResult.Response(0x08, U(1, 0));
                        Console.WriteLine($"device: NOC installed, node {fabric.NodeId:X16} on fabric {fabric.FabricId:X16}");
                        model.Set(credentials, 0x03, U(1));
                        return CommandResult.Response(0x08, U(0, 0), U(1, 1));
                    case 0x09: // UpdateFabricLabel
                        Console.WriteLine($"device: fabric label \"{Field(fields, 0).ConvertToString()}\"");
                        return CommandResult.Response(0x08, U(0, 0), U(1, 1));
                    default:
                        return CommandResult.Failure(0x81);
                }
            };
        }
    }
}
