using System;
using UnityEngine;
using CrossPromotionActionMeta = DalraVo.IAP.IAPValidationMeta;

namespace DalraVo.Crosspromotion
{
    /// <summary>
    /// The cross-promotion server's wire format: field names are the JSON keys JsonUtility writes
    /// and reads. Requests and replies travel as {"data":"(encrypted JSON)"}.
    /// </summary>
    [Serializable]
    public class Data
    {
        public string data;
    }

    /// <summary>
    /// An ad request: {"action":"REQUEST","meta":{...},"placement":{"position":"CENTER_LEFT"}}.
    /// </summary>
    [Serializable]
    internal class CrossPromotionRequestAction
    {
        public string action;
        public CrossPromotionActionMeta meta;
        public CrossPromotionActionPlacement placement;

        public CrossPromotionRequestAction(string action, CrossPromotionActionMeta meta, CrossPromotionActionPlacement placement)
        {
            this.action = action;
            this.meta = meta;
            this.placement = placement;
        }
    }

    [Serializable]
    public class CrossPromotionActionPlacement
    {
        public string position;

        public CrossPromotionActionPlacement(string position)
        {
            this.position = position;
        }
    }

    /// <summary>
    /// A click report: {"action":"CLICK","meta":{...},"data":{"req_id":..,"strategy":{..},"campaign":{..}}}.
    /// </summary>
    [Serializable]
    internal class CrossPromotionClickAction
    {
        public string action;
        public CrossPromotionActionMeta meta;
        public CrossPromotionActionData data;

        public CrossPromotionClickAction(string action, CrossPromotionActionMeta meta, CrossPromotionActionData data)
        {
            this.action = action;
            this.meta = meta;
            this.data = data;
        }
    }

    [Serializable]
    public class CrossPromotionActionData
    {
        public string req_id;
        public CrossPromotionActionStrategy strategy;
        public CrossPromotionActionCampaign campaign;

        public CrossPromotionActionData(string req_id, CrossPromotionActionStrategy strategy, CrossPromotionActionCampaign campaign)
        {
            this.req_id = req_id;
            this.strategy = strategy;
            this.campaign = campaign;
        }
    }

    [Serializable]
    public class CrossPromotionActionStrategy
    {
        public string id;
        public string version;

        public CrossPromotionActionStrategy(string id, string version)
        {
            SetData(id, version);
        }

        public void SetData(string id, string version)
        {
            this.id = id;
            this.version = version;
        }
    }

    /// <summary>
    /// The campaign a click reports carries the same id and version as a strategy.
    /// </summary>
    [Serializable]
    public class CrossPromotionActionCampaign : CrossPromotionActionStrategy
    {
        public CrossPromotionActionCampaign(string id, string version) : base(id, version)
        {
        }
    }

    /// <summary>
    /// Every reply carries a status: "FILL" for an ad, anything else (such as "NO_FILL") for none.
    /// </summary>
    [Serializable]
    public class CrossPromotionResponse
    {
        public string status;
    }

    [Serializable]
    public class CrossPromotionFillResponse : CrossPromotionResponse
    {
        public string req_id;
        public CrossPromotionActionStrategy strategy;
        public CrossPromotionCampaign campaign;
        public CrossPromotionProject project;
    }

    [Serializable]
    public class CrossPromotionCampaign
    {
        public string id;
        public string version;
        public string image_url;
    }

    [Serializable]
    public class CrossPromotionProject
    {
        public string store_url;
    }

    /// <summary>
    /// The body of a 4xx reply.
    /// </summary>
    [Serializable]
    public class CrossPromotionErrorResponse
    {
        public string code;
        public int status;
        public string message;
    }

    /// <summary>
    /// A loaded ad: the fill reply, its downloaded image, and whether it has been shown.
    /// </summary>
    public class CrossPromotionResult
    {
        public CrossPromotionFillResponse response;
        public Texture2D texture;
        public bool showed;

        public CrossPromotionResult(CrossPromotionFillResponse response, Texture2D texture, bool showed)
        {
            this.response = response;
            this.texture = texture;
            this.showed = showed;
        }
    }
}
