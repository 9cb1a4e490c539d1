using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Zenvatix.Matter.Shared;
using Zenvatix.Matter.Core.Commissioning;
using Zenvatix.Matter.Core.Commissioning.OperationalCredentials;
using System.Net;

namespace Zenvatix.Matter.Core.Fabric
{
    /// <summary>
    /// Manages certificate-based fabric identity and commissioned device storage.
    /// Provides persistent storage for Matter root and core node certificates, and tracking of commissioned devices.
    /// </summary>
    /// <remarks>
    /// This class handles:
    /// - Certificate generation and persistence for root CA and core nodes
    /// - Commissioned device registry persisted as JSON
    /// - Updating the next node ID from the stored devices
    /// - Certificate file location in LocalApplicationData
    /// </remarks>
    public static class FabricManager
    {
        #region Constants
        private const string MOD = "Matter/FabricManager";
        #endregion

        #region Fields

        /// <summary>
        /// Directory path for storing fabric-related data files.
        /// </summary>
        private static readonly string _dataDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Zenvatix", "Zenvatix Commissioning Tool");

        /// <summary>
        /// File path for storing the root certificate PEM data.
        /// </summary>
        private static readonly string _rootCertPath = Path.Combine(_dataDir, "RootCertificate.txt");

        /// <summary>
        /// File path for storing the core node certificate PEM data.
        /// </summary>
        private static readonly string _coreCertPath = Path.Combine(_dataDir, "CoreNodeCertificate.txt");

        /// <summary>
        /// File path for storing the list of commissioned devices in JSON format.
        /// </summary>
        private static readonly string _devicesFilePath = Path.Combine(_dataDir, "CommissionedDevices.json");

        #endregion
        #region Certificate Processing

        /// <summary>
        /// Retrieves or creates the core certificates for the Matter fabric.
        /// Loads existing certificates from file or generates new ones if not found.
        /// </summary>
        /// <remarks>
        /// This method ensures the fabric has valid root and core node certificates:
        /// 1. Attempts to load existing certificates from default locations
        /// 2. If not found, generates new certificates using RootCertificate and CoreNodeCertificate classes
        /// 3. Saves newly generated certificates to files for future use
        /// 4. Creates necessary directories if they don't exist
        /// </remarks>
        public static void GetCoreCertificates()
        {
            // Handle Root Certificate
            if (File.Exists(_rootCertPath))
            {
                Logger.Debug(MOD, "GetCoreCertificates","Loading RootCertificate from file...");
                // The root step runs before the node step, and each step checks only its own file.
                // If the root file exists but the node file does not, the root is reloaded
                // unchanged and only the node certificate is created and saved.
                RootCertificate.LoadRootCertificate(_rootCertPath);
            }
            else
            {
                Logger.Debug(MOD, "GetCoreCertificates","Creating and saving new RootCertificate...");
                RootCertificate.CreateCertificate();
                // The save runs only after CreateCertificate, so the file receives the newly
                // generated certificate and key pair. This method has no try block, so a failed
                // save propagates to the caller and the node step never runs. StreamWriter creates
                // the file before writing, so a write that fails partway can leave a root file
                // that exists but is incomplete. The next call will then take the load branch for
                // it instead of regenerating.
                SaveCertificateToFile(RootCertificate.RootCert, RootCertificate.RootCertKeyPair, _rootCertPath);
            }

            // Handle Core Certificate
            if (File.Exists(_coreCertPath))
            {
                Logger.Debug(MOD, "GetCoreCertificates","Loading CoreNodeCertificate from file...");
                CoreNodeCertificate.LoadCoreCertificate(_coreCertPath);
            }
            else
            {
                Logger.Debug(MOD, "GetCoreCertificates","Creating and saving new CoreNodeCertificate...");
                CoreNodeCertificate.CreateCertificate();
                // The same rules as the root step apply. The file is written only after creation,
                // and any exception propagates out of GetCoreCertificates.
                SaveCertificateToFile(CoreNodeCertificate.CoreNodeCert, CoreNodeCertificate.CoreNodeKeys, _coreCertPath);
            }
        }

        #endregion
        #region Configuration Management

        /// <summary>
        /// Creates a new configuration file with default values.
        /// </summary>
        /// <remarks>
        /// This method creates a default device configuration file and saves it immediately
        /// to the devices JSON file.
        /// </remarks>
        public static void CreateNewConfigFile()
        {
            // Failures are logged and swallowed, so the caller cannot tell whether the file was
            // written. This method does not create the data folder, so if the folder is missing
            // WriteAllText throws and only the log records it.
            try
            {
                var config = new ConfigFile();
                // Any existing devices file is overwritten in full.
                File.WriteAllText(_devicesFilePath, Newtonsoft.Json.JsonConvert.SerializeObject(config));
            }
            catch (Exception ex)
            {
                Logger.Error(MOD, "CreateNewConfigFile", $"Error creating new Config file: {ex}");
            }
        }

        /// <summary>
        /// Saves the specified configuration to the configuration file.
        /// </summary>
        public static void SaveConfigFile(ConfigFile config)
        {
            try
            {
                // The whole file is rewritten with indented JSON, so every write replaces the
                // previous contents rather than appending.
                string updatedJson = JsonConvert.SerializeObject(config, Formatting.Indented);
                File.WriteAllText(_devicesFilePath, updatedJson);
                Logger.Debug(MOD, "SaveConfigFile","Updating file that has been extracted");
            }
            catch (Exception ex)
            {
                Logger.Error(MOD, "SaveConfigFile", $"Error saving config file : {ex}");
            }
        }

        /// <summary>
        /// Reads the configuration file; without one, a new configuration with no devices.
        /// </summary>
        public static ConfigFile LoadConfigFile()
        {
            if (!File.Exists(_devicesFilePath))
                return new ConfigFile { Devices = new List<CommissionedDevice>() };
            return JsonConvert.DeserializeObject<ConfigFile>(File.ReadAllText(_devicesFilePath));
        }
        #endregion
        #region Commissioned Devices Management

        /// <summary>
        /// Finds the first stored device whose shared secret matches byte for byte, replaces its
        /// resumption ID, and rewrites the whole device list. Nothing is written when the file is
        /// missing or no device matches. Only the first match is updated, even if two devices hold
        /// the same secret.
        /// </summary>
        public static void UpdateResumptionIdBySharedSecret(byte[] sharedSecret, byte[] newResumptionId)
        {
            try
            {
                if (!File.Exists(_devicesFilePath))
                {
                    Logger.Warning(MOD, "UpdateResumptionIdBySharedSecret","Device file not found.");
                    return;
                }

                string json = File.ReadAllText(_devicesFilePath);
                // If the JSON or its device list is null, the list is empty, so no device matches
                // and the method returns without writing.
                var config = JsonConvert.DeserializeObject<ConfigFile>(json);
                var devices = config?.Devices ?? new List<CommissionedDevice>();

                var target = devices.Find(d =>
                    d.SharedSecret != null && d.SharedSecret.SequenceEqual(sharedSecret));

                if (target == null)
                {
                    return;
                }

                target.ResumptionId = newResumptionId;

                string updatedJson = JsonConvert.SerializeObject(config, Formatting.Indented);
                File.WriteAllText(_devicesFilePath, updatedJson);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, not the stack trace, unlike the other
                // methods in this class.
                Logger.Warning(MOD, "UpdateResumptionIdBySharedSecret","Failed to save commissioned device : " + ex.Message);
            }
        }


        /// <summary>
        /// Loads the commissioned devices from JSON file and displays them.
        /// </summary>
        public static void LoadAndDisplayCommissionedDevices()
        {
            try
            {
                if (!File.Exists(_devicesFilePath))
                {
                    Logger.Debug(MOD, "LoadAndDisplayCommissionedDevices","No commissioned devices found.");
                    return;
                }

                string json = File.ReadAllText(_devicesFilePath);
                // This reads the same file as the resumption update. A null or empty list returns
                // early, so NocBuilder is left untouched.
                var devices = JsonConvert.DeserializeObject<ConfigFile>(json)?.Devices;

                if (devices == null || devices.Count == 0)
                {
                    Logger.Debug(MOD, "LoadAndDisplayCommissionedDevices","No commissioned devices found in file.");
                    return;
                }

                // Zero means no node ID has been seen yet, and devices with NodeId 0 are ignored.
                // Example: stored IDs 0, 5 and 3 give 5.
                ulong highestNodeId = 0;

                Logger.Debug(MOD, "LoadAndDisplayCommissionedDevices","=== Commissioned Devices ===");
                foreach (var device in devices)
                {
                    Logger.Debug(MOD, "LoadAndDisplayCommissionedDevices", $"Device Name: {device.FriendlyName}");
                    Logger.Debug(MOD, "LoadAndDisplayCommissionedDevices", $"IP Address: {device.IpAddress}");
                    Logger.Debug(MOD, "LoadAndDisplayCommissionedDevices", $"Node ID: {device.NodeId}");
                    Logger.Debug(MOD, "LoadAndDisplayCommissionedDevices", "Shared Secret: " + (device.SharedSecret != null ? $"{device.SharedSecret.Length} bytes" : "none"));
                    Logger.Debug(MOD, "LoadAndDisplayCommissionedDevices", $"Resumption ID: {device.ResumptionId}");
                    Logger.Debug(MOD, "LoadAndDisplayCommissionedDevices","----------------------------");

                    if (device.NodeId != 0)
                    {
                        if (highestNodeId == 0 || device.NodeId > highestNodeId)
                        {
                            highestNodeId = device.NodeId;
                        }
                    }
                }

                // Update NocBuilder's next node ID if we found existing devices
                if (highestNodeId != 0)
                {
                    // This is reached only when at least one device has a nonzero node ID. It
                    // receives the highest ID found, not the count of devices.
                    NocBuilder.UpdateNodeId(highestNodeId);
                }
            }
            catch (Exception ex)
            {
                // Load errors are logged at Debug level, so they do not appear as errors.
                Logger.Debug(MOD, "LoadAndDisplayCommissionedDevices", $"Error loading commissioned devices: {ex}");
            }
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Saves a certificate and its corresponding private key to a text file.
        /// The certificate and key pair are written using the PEM format for compatibility with standard cryptographic tools.
        /// </summary>
        /// <param name="cert">The X509 certificate to be saved.</param>
        /// <param name="keyPair">The asymmetric key pair containing the private key associated with the certificate.</param>
        /// <param name="filePath">The file path where the certificate and key should be saved.</param>
        /// <remarks>
        /// The resulting file contains both certificate and private key in PEM format.
        /// The target directory is created if it does not exist.
        /// </remarks>
        private static void SaveCertificateToFile(Org.BouncyCastle.X509.X509Certificate cert, Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair keyPair, string filePath)
        {
            // On a fresh machine this is the first write into the data folder, so the folder is
            // created here. CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));

            // StreamWriter replaces any existing file at this path. The file ends up with two PEM
            // blocks, the certificate first and then the private key. The public half of the key
            // pair is not written on its own; it is carried inside the certificate.
            using (var writer = new StreamWriter(filePath))
            {
                var pemWriter = new Org.BouncyCastle.OpenSsl.PemWriter(writer);
                pemWriter.WriteObject(cert);
                pemWriter.WriteObject(keyPair.Private);
                // The PemWriter is not disposed separately. Disposing the StreamWriter at the end
                // of the using block closes the file.
                writer.Flush();
            }
        }

        /// <summary>
        /// Retrieves the commissioned device that matches the specified IP address.
        /// </summary>
        /// <param name="ip">The IP address of the device to retrieve.</param>
        /// <returns>
        /// The <see cref="CommissionedDevice"/> with the matching IP address if found; otherwise, null.
        /// </returns>
        /// <remarks>
        /// This method reads the list of commissioned devices from a JSON file and compares each stored IP address with the given one.
        /// If the file does not exist, the method returns null without throwing an exception.
        /// </remarks>
        public static CommissionedDevice GetDeviceByIp(IPAddress ip)
        {
            if (!File.Exists(_devicesFilePath))
                return null;

            string json = File.ReadAllText(_devicesFilePath);
            List<CommissionedDevice> devices = JsonConvert.DeserializeObject<ConfigFile>(json)?.Devices ?? new List<CommissionedDevice>();

            // IPAddress.Equals compares the address family and the value. When several devices
            // share an address, the first one in file order is returned. No try block surrounds
            // the read, so an unreadable file or bad JSON throws to the caller.
            return devices.FirstOrDefault(d => d.IpAddress.Equals(ip));
        }

        #endregion
    }
}
