namespace DalraVo.IAP
{
    // The validation server's verdict on a receipt: bought, not decided yet, or refused.
    public enum IAPServerValidationResult
    {
        VERIFIED,
        PENDING,
        FAILED
    }
}
