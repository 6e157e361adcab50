using UnityEngine;

namespace DalraVo.Crosspromotion
{
    /// <summary>
    /// The app's cross-promotion account: API key and secret (32 characters each; the secret is the
    /// payload encryption key) and the build number sent with every action.
    /// </summary>
    [CreateAssetMenu(fileName = "CrossPromotionConfig", menuName = "DalraVo/CrossPromotionConfig")]
    public class CrossPromotionConfig : ScriptableObject
    {
        public string API_KEY;
        public string API_SECRET;
        public int BUILD;
    }
}
