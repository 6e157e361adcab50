// Stand-in for the cross-promotion backend that the game's CrossPromotionHandler asks for ads and reports clicks to (in process, by URL host).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Web;
using UnityEngine;
using UnityEngine.Networking;

namespace Servers
{
    // Requests and replies travel as {"data":"<encrypted JSON>"} under the app's API secret, with the cipher the host hands in.
    // An ad request is answered FILL with one campaign (whose image this server also serves) or NO_FILL, by the Fill setting.
    public class CrossPromotionServer
    {
        public const string Host = "cross.promo-backend.example";
        public const string ImageUrl = "https://" + Host + "/images/campaign-7.png";
        public const string StoreUrl = "https://play.google.com/store/apps/details?id=com.examplestudio.rockets";

        public readonly List<JsonNode> Requests = new List<JsonNode>();
        public readonly List<JsonNode> Clicks = new List<JsonNode>();
        public int ImageDownloads;
        public bool Fill;
        private readonly string m_ApiKey, m_Secret;
        private readonly Func<string, string, string> m_Encrypt, m_Decrypt;
        private readonly byte[] m_Image;

        public CrossPromotionServer(string apiKey, string secret, Func<string, string, string> encrypt, Func<string, string, string> decrypt, bool fill)
        {
            m_ApiKey = apiKey;
            m_Secret = secret;
            m_Encrypt = encrypt;
            m_Decrypt = decrypt;
            Fill = fill;
            var image = new Texture2D(8, 10);
            for (int i = 0; i < 80; i++)
            {
                image.SetPixel(i % 8, i / 8, new Color(1f, 0.5f, i / 80f));
            }
            m_Image = image.EncodeToPNG();
        }

        public WebResponseData Handle(WebRequestData request)
        {
            var uri = new Uri(request.url);
            if (request.method == "GET" && uri.AbsoluteUri == ImageUrl)
            {
                ImageDownloads++;
                Console.WriteLine("[CrossPromotion] image served: " + uri.AbsolutePath);
                return new WebResponseData(200, m_Image);
            }
            string action = uri.AbsolutePath == "/api/v1/ad" ? "REQUEST" : uri.AbsolutePath == "/api/v1/action" ? "CLICK" : null;
            if (request.method != "POST" || action == null)
            {
                return Error(404, "NOT_FOUND", "no such endpoint");
            }
            if (HttpUtility.ParseQueryString(uri.Query)["api_key"] != m_ApiKey)
            {
                return Error(401, "UNAUTHORIZED", "unknown api key");
            }
            JsonNode data;
            try
            {
                data = JsonNode.Parse(m_Decrypt((string)JsonNode.Parse(request.text)["data"], m_Secret));
            }
            catch (Exception)
            {
                return Error(400, "BAD_REQUEST", "the request could not be read");
            }
            if ((string)data["action"] != action)
            {
                return Error(400, "BAD_REQUEST", "unexpected action");
            }
            if (action == "CLICK")
            {
                Clicks.Add(data);
                Console.WriteLine("[CrossPromotion] click on campaign " + data["data"]?["campaign"]?["id"] + " of " + data["data"]?["req_id"]);
                return Reply(new JsonObject { ["status"] = "OK" });
            }
            Requests.Add(data);
            Console.WriteLine("[CrossPromotion] ad request for session " + data["meta"]?["session_id"] + ": " + (Fill ? "FILL" : "NO_FILL"));
            if (!Fill)
            {
                return Reply(new JsonObject { ["status"] = "NO_FILL" });
            }
            return Reply(new JsonObject
            {
                ["status"] = "FILL",
                ["req_id"] = "req-" + Requests.Count,
                ["strategy"] = new JsonObject { ["id"] = "strategy-1", ["version"] = "2" },
                ["campaign"] = new JsonObject { ["id"] = "7", ["version"] = "3", ["image_url"] = ImageUrl },
                ["project"] = new JsonObject { ["store_url"] = StoreUrl },
            });
        }

        private WebResponseData Reply(JsonObject body)
        {
            return new WebResponseData(200, new JsonObject { ["data"] = m_Encrypt(body.ToJsonString(), m_Secret) }.ToJsonString());
        }

        private static WebResponseData Error(int status, string code, string message)
        {
            return new WebResponseData(status, new JsonObject { ["code"] = code, ["status"] = status, ["message"] = message }.ToJsonString());
        }
    }
}
