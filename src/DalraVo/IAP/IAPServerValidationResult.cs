namespace DalraVo.IAP
{
    /// <summary>
    /// The validation server's verdict on a receipt: bought, not decided yet, or refused.
    /// </summary>
    public enum IAPServerValidationResult
    {
        VERIFIED,
        PENDING,
        FAILED
    }
}
