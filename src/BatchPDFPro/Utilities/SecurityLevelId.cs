namespace BatchPDFPro.Utilities
{
    public enum SecurityLevelId
    {
        PasswordSecurity,
        CertificateSecurity
    }
}
