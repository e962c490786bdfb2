/*
 * Checks the android receipt verifier against a FakeHttpAdapter that answers with a fixed text or
 * transport error and records the URLs and payloads sent. A receipt built from the field
 * dictionary is verified, and the callback's verified flag and error type are checked. The cases
 * are a server success, server error replies, unreadable replies and transport failures.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BrataRen.Framework.Http;
using BrataRen.Framework.Services.Verification;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Framework
{
    public class VerificationTests
    {
        static readonly Dictionary<string, string> Fields = new Dictionary<string, string>
        {
            { "appId", "app" }, { "bundleId", "com.example" }, { "appVersion", "1.0" }, { "userId", "u" },
            { "productId", "gems_1" }, { "receipt", "r" }, { "signature", "sig" },
        };

        /// <summary>
        /// Runs one verification and returns what the callback received. The assert shows the
        /// callback has run by the time Verify returns.
        /// </summary>
        static (bool verified, VerificationError error) Verify(FakeHttpAdapter http, string revenueEvent = null)
        {
            IVerifier verifier = VerifierFactory.create("android", http);
            (bool, VerificationError) result = (false, null);
            bool called = false;
            verifier.Verify(verifier.createReceiptFromDictionary(Fields), (ok, error) => { result = (ok, error); called = true; }, revenueEvent);
            Assert.True(called);
            return result;
        }

        [Fact]
        public void Server_Success_Verifies_And_The_Receipt_Is_Posted_As_Json()
        {
            FakeHttpAdapter http = new FakeHttpAdapter { Text = "{\"status\":\"success\"}" };
            var result = Verify(http, "{\"e\":\"s\"}");
            Assert.True(result.verified);
            Assert.Null(result.error);

            // The first payload is the request body as UTF-8 JSON. It carries the receipt fields
            // and the SDK version, passes the revenue event through as a string, and leaves out
            // the signature.
            JObject body = JObject.Parse(Encoding.UTF8.GetString(http.Payloads[0]));
            Assert.Equal("gems_1", (string)body["productId"]);
            Assert.Equal("com.example", (string)body["bundleId"]);
            Assert.Equal("2.0.1", (string)body["sdkVersion"]);
            Assert.Equal("{\"e\":\"s\"}", (string)body["serverRevenueEvent"]);
            Assert.Null(body["signature"]);
        }

        [Theory]
        [InlineData("{\"status\":\"error\",\"type\":\"http\",\"message\":\"refused\"}", VerificationErrorType.Http, "refused")]
        [InlineData("{\"status\":\"error\",\"type\":\"fraud\",\"message\":\"no\"}", VerificationErrorType.Unknown, "no")]
        [InlineData("{\"status\":\"error\"}", VerificationErrorType.Unknown, null)]
        [InlineData("{\"message\":\"no status\"}", VerificationErrorType.Unknown, null)]
        [InlineData("{\"status\":\"maybe\"}", VerificationErrorType.Unknown, null)]
        [InlineData("not json", VerificationErrorType.Unknown, null)]
        [InlineData("null", VerificationErrorType.Unknown, null)]
        public void Server_Errors_And_Bad_Replies_Do_Not_Verify(string reply, VerificationErrorType type, string message)
        {
            // Only an error reply of type "http" maps to Http. Any other type, a missing or
            // unknown status, text that is not JSON, and JSON null all give Unknown. The message
            // is checked only where the row names one.
            var result = Verify(new FakeHttpAdapter { Text = reply });
            Assert.False(result.verified);
            Assert.Equal(type, result.error.type);
            if (message != null) Assert.Equal(message, result.error.message);
        }

        [Theory]
        [InlineData(HttpError.Client, VerificationErrorType.Http)]
        [InlineData(HttpError.Timeout, VerificationErrorType.Timeout)]
        public void Transport_Errors_Do_Not_Verify(HttpError httpError, VerificationErrorType type)
        {
            // The body says success, but the transport error still decides the result: a client
            // error gives Http, a timeout gives Timeout.
            var result = Verify(new FakeHttpAdapter { Text = "{\"status\":\"success\"}", Error = httpError });
            Assert.False(result.verified);
            Assert.Equal(type, result.error.type);
        }

        [Fact]
        public void Incomplete_Receipt_Throws_Before_Any_Request()
        {
            FakeHttpAdapter http = new FakeHttpAdapter { Text = "{\"status\":\"success\"}" };
            IVerifier verifier = VerifierFactory.create("android", http);
            Dictionary<string, string> partial = new Dictionary<string, string>(Fields);
            // Without "receipt" the receipt's field becomes the empty string, and Verify throws
            // ArgumentException before any URL is requested.
            partial.Remove("receipt");
            IReceipt receipt = verifier.createReceiptFromDictionary(partial);
            Assert.Equal("", receipt.receipt);
            Assert.Throws<ArgumentException>(() => verifier.Verify(receipt, (ok, e) => { }));
            Assert.Empty(http.Urls);
        }
    }
}
