/*
 * Holds the latest licence answer and answers R and L from it. The constructor can start a check
 * at once, an hourly recheck, or both. Each CheckAsync builds a fresh result and replaces the
 * stored one whole. Until the first check finishes, and after any failed one, the status is
 * NoContact.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zenvatix.Matter.Shared;

namespace midaLio;

/// <summary>
/// The licence client. It asks the licence server, whose URL the ZENVATIX_LICENCE_URL
/// environment variable gives, whether the product's licence holds; without the setting, or
/// without an answer, it does not.
/// </summary>
internal sealed class SubscriptionSession
{
    private const string MOD = "Matter/Licence";
    private const string URL_VARIABLE = "ZENVATIX_LICENCE_URL";
    /// <summary>
    /// The first recheck comes one hour after construction. Without CheckOnStart, nothing is
    /// checked before then.
    /// </summary>
    private static readonly TimeSpan RecheckPeriod = TimeSpan.FromHours(1);
    /// <summary>
    /// One client is shared by every session. A request that runs past 10 seconds throws and ends
    /// in the catch below.
    /// </summary>
    private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    private readonly ConnectionOptions _options;
    /// <summary>
    /// The timer is kept in a field so it is not collected. It stays null when KeepChecking is off.
    /// </summary>
    private readonly Timer _recheck;
    private LicenceCheckEventArgs _result = NoContact();

    public SubscriptionSession(ConnectionOptions options)
    {
        _options = options;
        if (options.CheckOnStart)
            _ = CheckAsync();
        if (options.KeepChecking)
            _recheck = new Timer(_ => _ = CheckAsync(), null, RecheckPeriod, RecheckPeriod);
    }

    /// <summary>The server said the licence is valid.</summary>
    public bool R() => _result.IsValid();

    /// <summary>The server's status is Valid and the licence has not expired.</summary>
    public bool L() => _result.GetStatus() == LicenceStatus.Valid && !_result.IsExpired();

    private static LicenceCheckEventArgs NoContact()
    {
        var result = new LicenceCheckEventArgs();
        result.SetStatus(LicenceStatus.NoContact);
        return result;
    }

    private async Task CheckAsync()
    {
        // Starts as NoContact, so a missing variable or any failure leaves this status.
        LicenceCheckEventArgs result = NoContact();
        string url = Environment.GetEnvironmentVariable(URL_VARIABLE);
        if (!string.IsNullOrEmpty(url))
        {
            try
            {
                // The body is a batch with one envelope, and that envelope's Message is itself a
                // JSON string.
                var batch = new MessageBatch();
                batch.Messages.Add(new MessageEnvelope
                {
                    MessageType = "licence_check",
                    Message = JsonConvert.SerializeObject(new { product = _options.ProductCode, name = _options.ProductName }),
                });
                string body = JsonConvert.SerializeObject(batch);
                using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
                // The signature is the hex HMAC-SHA256 of the exact UTF-8 body bytes. The body is
                // serialised once, so the signed bytes and the sent bytes are the same.
                request.Headers.Add("X-Signature", Convert.ToHexString(
                    HMACSHA256.HashData(Encoding.UTF8.GetBytes(_options.SharedSecret ?? ""), Encoding.UTF8.GetBytes(body))));
                using HttpResponseMessage response = await Http.SendAsync(request);
                // The HTTP status code is not checked. A body that is not JSON throws into the
                // catch.
                JObject answer = JObject.Parse(await response.Content.ReadAsStringAsync());
                var answered = new LicenceCheckEventArgs();
                // Missing valid or expired fields read as false, and a missing code reads as 0.
                answered.SetValid((bool?)answer["valid"] ?? false);
                answered.SetExpired((bool?)answer["expired"] ?? false);
                answered.SetCode((int?)answer["code"] ?? 0);
                // A status that is missing or unknown becomes LicenceInvalid, never NoContact.
                answered.SetStatus(Enum.TryParse((string)answer["status"], out LicenceStatus status) ? status : LicenceStatus.LicenceInvalid);
                result = answered;
            }
            catch (Exception e)
            {
                Logger.Warning(MOD, "Check", "No answer from the licence server: " + e.Message);
            }
        }
        // This is one reference assignment, so R and L see either the whole old result or the
        // whole new one.
        _result = result;
        Logger.Info(MOD, "Check", $"Licence check: {result.GetStatus()}");
    }
}
