namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender for ad requests; Unknown is the default member, value 0.
    /// </summary>
    public enum Gender
    {
        /// Unknown gender.
        Unknown,

        /// Male gender.
        Male,

        /// Female gender.
        Female,
    }
}
