using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Zenvatix.Matter.Core.Discovery.Clients;
using Zenvatix.Matter.Core.Discovery.Models;
using Zenvatix.Matter.Core.Pase.Connection.Session;
using Zenvatix.Matter.Core.Pase.Connection.Transport;
using Zenvatix.Matter.Core.Pase.Connection.Events; // For ConnectionErrorEventArgs
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Pase.Connection.Management
{
	/// <summary>
	/// Creates UDP connections to devices and resolves device addresses from mDNS names
	/// </summary>
	public static class ConnectionManager
	{
		private const string MOD = "Matter/ConnectionManager";

		// Cache of devices found by mDNS browsing
		private static List<DiscoveredDevice> _discoveredDevices = new List<DiscoveredDevice>();

		#region Events

		/// <summary>
		/// Raised when a new connection is created
		/// </summary>
		public static event EventHandler<ConnectionCreatedEventArgs> ConnectionCreated;

		/// <summary>
		/// Raised when a connection is removed
		/// </summary>
		public static event EventHandler<ConnectionRemovedEventArgs> ConnectionRemoved;

		#endregion

		#region Connection Management

		/// <summary>
		/// Create a UDP connection to the given address and port and start connecting
		/// </summary>
		public static IConnection CreateConnection(IPAddress ipAddress, int port)
		{
			if (ipAddress == null)
				throw new ArgumentNullException(nameof(ipAddress));

			try
			{
				Logger.Debug(MOD, "CreateConnection",
				   $"ConnectionManager: Creating new connection to at {ipAddress}:{port}");

				// Handle IPv6 link-local ScopeId setting
				IPAddress addressToUse = ipAddress;
				// A link-local IPv6 address only routes with a scope id that picks the interface.
				// One without a scope takes that of the first active interface that has one, so
				// which interface is used depends on the order in which interfaces are listed.
				if (addressToUse.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 &&
					addressToUse.IsIPv6LinkLocal && addressToUse.ScopeId == 0)
				{
					long scopeId = GetLinkLocalScopeId();
					// A copy gets the scope id, so the caller's address stays as it was.
					addressToUse = new IPAddress(addressToUse.GetAddressBytes(), scopeId);
					Logger.Debug(MOD, "CreateConnection", $"Applied ScopeId {scopeId} to IPv6 {addressToUse}");
				}

				var endPoint = new IPEndPoint(addressToUse, port);

				// Create UDP connection
				var connection = new UdpConnection(endPoint);

				// Subscribe to connection events for error logging
				SubscribeToConnectionEvents(connection);
				// The task is not awaited. The connection is returned while connecting may still
				// be running, and failures inside that task do not reach the catch below.
				connection.ConnectAsync();

				// Create connection key
				string connectionKey = GetConnectionKey(addressToUse, port);

				Logger.Debug(MOD, "CreateConnection",
					$"ConnectionManager: Successfully connected to {addressToUse}:{port}");

				return connection;
			}
			catch (Exception ex)
			{
				Logger.Error(MOD, "CreateConnection",
					$"ConnectionManager: Failed to create connection to {ipAddress}:{port} : {ex.Message}");
				// A bare throw keeps the original stack trace after the failure is logged.
				throw;
			}
		}

		/// <summary>
		/// The mDNS cache is filled only when it is empty, and it is not refreshed after that. A
		/// device missing from the first non-empty browse returns null. An empty browse result
		/// makes the next call browse again.
		/// </summary>
		public static async Task<IPAddress> GetIpFromMdnsName(MdnsClient mdnsClient, string mdnsName)
		{
			if (_discoveredDevices == null || !_discoveredDevices.Any())
				_discoveredDevices = (await mdnsClient.BrowseAllMatterServicesAsync()).ToList();

			// This is an exact, case-sensitive name match. If several devices share the name, the
			// first one wins, and no match gives null.
			DiscoveredDevice match = _discoveredDevices.FirstOrDefault(d => d.DeviceName == mdnsName);

			return match?.IpAddress;
		}

		#endregion

		#region Private Helper Methods


		/// <summary>
		/// Subscribe to connection events
		/// </summary>
		private static void SubscribeToConnectionEvents(IConnection connection)
		{
			// A null connection is ignored instead of throwing.
			if (connection == null)
				return;

			// Subscribe to error events
			connection.ConnectionError += OnConnectionError;
		}


		/// <summary>
		/// Handle connection error events
		/// </summary>
		private static void OnConnectionError(object sender, ConnectionErrorEventArgs e)
		{
			Logger.Error(MOD, "OnConnectionError", $"ConnectionManager: Connection error - {e.Error.Message}");
		}


		private static string GetConnectionKey(IPAddress ipAddress, int port)
		{
			return $"{ipAddress}:{port}";
		}

		/// <summary>
		/// This throws InvalidOperationException when no active interface has an IPv6 link-local
		/// unicast address. CreateConnection logs that error and rethrows it.
		/// </summary>
		private static long GetLinkLocalScopeId()
		{
			foreach (var iface in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (iface.OperationalStatus == OperationalStatus.Up)
				{
					var props = iface.GetIPProperties();
					foreach (var addr in props.UnicastAddresses)
					{
						if (addr.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 &&
							addr.Address.IsIPv6LinkLocal)
						{
							return addr.Address.ScopeId;
						}
					}
				}
			}
			throw new InvalidOperationException("No active IPv6 link-local interface found");
		}
		#endregion
	}

	#region Event Args Classes

	/// <summary>
	/// Event args for connection creation events
	/// </summary>
	public class ConnectionCreatedEventArgs : EventArgs
	{
		public IConnection Connection { get; }
		public IPAddress IPAddress { get; }
		public int Port { get; }

		public ConnectionCreatedEventArgs(IConnection connection, IPAddress ipAddress, int port)
		{
			// Connection and address must not be null. The port is stored without a range check.
			Connection = connection ?? throw new ArgumentNullException(nameof(connection));
			IPAddress = ipAddress ?? throw new ArgumentNullException(nameof(ipAddress));
			Port = port;
		}
	}

	/// <summary>
	/// Event args for connection removal events
	/// </summary>
	public class ConnectionRemovedEventArgs : EventArgs
	{
		public IConnection Connection { get; }

		public ConnectionRemovedEventArgs(IConnection connection)
		{
			Connection = connection ?? throw new ArgumentNullException(nameof(connection));
		}
	}

	/// <summary>
	/// Event args for session creation events
	/// </summary>
	public class SessionCreatedEventArgs : EventArgs
	{
		public SessionContext Session { get; }

		public SessionCreatedEventArgs(SessionContext session)
		{
			Session = session ?? throw new ArgumentNullException(nameof(session));
		}
	}

	/// <summary>
	/// Event args for session removal events
	/// </summary>
	public class SessionRemovedEventArgs : EventArgs
	{
		public SessionContext Session { get; }

		public SessionRemovedEventArgs(SessionContext session)
		{
			Session = session ?? throw new ArgumentNullException(nameof(session));
		}
	}

	/// <summary>
	/// Statistics about session management
	/// </summary>
	public class SessionManagerStatistics
	{
		public int TotalSessions { get; set; }
		public int ActiveSessions { get; set; }
		public int SecureSessions { get; set; }
		public int IdleSessions { get; set; }
		public int NearExpirationSessions { get; set; }
		public int ConfiguredSessionParameters { get; set; }

		public override string ToString()
		{
			return $"Sessions[Total: {TotalSessions}, Active: {ActiveSessions}, Secure: {SecureSessions}, " +
				   $"Idle: {IdleSessions}, Near Expiration: {NearExpirationSessions}, " +
				   $"Configured Parameters: {ConfiguredSessionParameters}]";
		}
	}
	#endregion
}
