namespace Com.Google.Android.Gms.Games.Stats
{
    // Summary:
    //     This class is deprecated. ("Visible for testing purposes only. Do not call.
    //     This class is deprecated, use RecallServiceCharacteristics instead. ")
    public partial interface PlayerStats {
        // Summary:
        //     Gets the average session length seconds.
        //
        // Returns:
        //     The average session length seconds.
        float getAverageSessionLength();

        /*
         * Summary:
           Gets the probability that the player won't be seen by the service in the next
           six months. The value is in the range [0, 1], where greater probabilities indicate
           a higher risk of churn. If the service has less than 14 days of history for the
           player, the % percentile is not supported and UNSET is returned.
           Returns:
           The churn probability.
         */
        float getChurnProbability();
        // Summary:
        //     Gets the days elapsed since the player was last seen by the service. If this
        //     is the first session of the player, this value will be 0.
        //
        // Returns:
        //     The days since last played.
        int getDaysSinceLastPlayed();
        // Summary:
        //     Gets the number of purchases the player has made, in the lifetime of the application.
        //
        // Returns:
        //     The number of purchases.
        int getNumberOfPurchases();
        // Summary:
        //     Gets the total number of sessions of the player, since all time.
        //
        // Returns:
        //     The number of sessions.
        int getNumberOfSessions();

        /*
         * Summary:
           Gets the percentile of number of sessions for the given player. The percentile
           is specified as a float from the range [0,100], where 0 implies that the player
           has the least probable number of sessions amongst players in the player base and
           100 implies that the player has the highest probable number of sessions in the
           player base. If the service has less than 28 days of history for the player, the
           % percentile is not supported and UNSET is returned.

           Returns:
           The session percentile.
         */
        float getSessionPercentile();

        /*
         * Summary:
           Gets the percentile of probable spending for the given player in the next 28 days.
           The percentile is specified as a float from the range [0,100], where 0 implies
           that the player has the least probable spend amongst players in the player base
           and 100 implies that the player has the highest probable spend in the player base.
           If the service has less than 28 days of history for the player, the % percentile
           is not supported and UNSET is returned.

           Returns:
           The spend percentile.
         */
        float getSpendPercentile();
        /*
         * Summary:
            Gets the probability that the player will spend anything at all in the next 28
            days. The value is in the range [0, 1], where greater probabilities indicate a
            higher certainty of spending. If the service has less than 28 days of history
            for the player, the probability of spend is not supported and UNSET is returned.

            Returns:
            The spend probability.
         */
        float getSpendProbability();
        /*
         * Summary:
            Gets the probability that a given player will be a high spender in the future.
            Value is in the range [0, 1] where a greater probability indicates a higher certainty
            that the player will be a high spender. This prediction is made for the next 60
            days. If the service has less than 28 days of history for the player, the probability
            is not supported and UNSET is returned.

            Returns:
            The probability that the player will spend high.
         */
        float getHighSpenderProbability();
        /*
         * Summary:
            Gets the total amount that the player is predicted to spend in the store, in the
            next 28 days. This number is not just for in-app purchases; this includes the
            predicted amount the player would spend in the Play Store in US Dollars. The probability
            of spend should separate people who spend at all, the amount here is a mixture
            of low spending and high spending. If the service has less than 28 days of history
            for the player, this amount may not be accurate and UNSET is returned.

            Returns:
            The predicted total spend.
         */
        float getTotalSpendNext28Days();
    }
}
