// Stand-in for the receipt validation backend that the game's IAPServerValidator posts bought receipts to (in process, by URL host).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine.Networking;

namespace Servers
{
    public enum ValidationAnswer
    {
        Verified,
        Pending,
        Failed
    }

    // Reads {"data":"<encrypted {meta, receipt}>"} with the game's key and answers by its setting: verified (200, state 0),
    // pending (500, the store could not confirm yet) or failed (404, no such purchase token). The cipher comes from the host.
    public class ReceiptValidationServer
    {
        public const string Host = "store.promo-backend.example";

        public readonly List<string> Receipts = new List<string>();
        public ValidationAnswer Answer;
        private readonly string m_Key;
        private readonly Func<string, string, string> m_Decrypt;

        public ReceiptValidationServer(string key, Func<string, string, string> decrypt, ValidationAnswer answer)
        {
            m_Key = key;
            m_Decrypt = decrypt;
            Answer = answer;
        }

        public WebResponseData Handle(WebRequestData request)
        {
            if (request.method != "POST" || new Uri(request.url).AbsolutePath != "/api/v1/validation/receipt")
            {
                return Reply(404, "NOT_FOUND", "no such endpoint", -1);
            }
            string receipt;
            try
            {
                JsonNode data = JsonNode.Parse(m_Decrypt((string)JsonNode.Parse(request.text)["data"], m_Key));
                receipt = (string)data["receipt"];
            }
            catch (Exception)
            {
                return Reply(400, "BAD_REQUEST", "the request could not be read", -1);
            }
            Receipts.Add(receipt);
            Console.WriteLine("[Validation] receipt " + Receipts.Count + " answered " + Answer);
            switch (Answer)
            {
                case ValidationAnswer.Verified: return Reply(200, "OK", "receipt verified", 0);
                case ValidationAnswer.Pending: return Reply(500, "INTERNAL_SERVER_ERROR", "the store could not confirm the receipt yet", -1);
                default: return Reply(404, "TOKEN_NOT_FOUND", "the store knows no such purchase", -1);
            }
        }

        private static WebResponseData Reply(int status, string code, string message, int state)
        {
            var body = new JsonObject { ["code"] = code, ["status"] = status, ["message"] = message, ["state"] = state };
            return new WebResponseData(status, body.ToJsonString());
        }
    }
}
