namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// GameResponse.code values; 0 is success.
    /// </summary>
    public static class RetCode
    {
        public const int Success = 0;
    }
}
