/*
 * Declares the interface shapes used to read play-service results and player statistics; none of
 * them carries an implementation. A Result exposes a Status, a ResultCallback receives one typed
 * result, and Stats loads statistics through a client and returns them wrapped in a pending
 * result.
 */
namespace Com.Google.Android.Gms.Common.Api
{
public interface Result
{
global::Com.Google.Android.Gms.Common.Api.Status getStatus();

}
}
namespace Com.Google.Android.Gms.Common.Api
{
/// <summary>
/// The constraint admits only types that implement Result, so onResult can always read a Status
/// from its argument.
/// </summary>
public interface ResultCallback<R> where R : global::Com.Google.Android.Gms.Common.Api.Result
{
void onResult(R arg_Result_1);

}
}
namespace Com.Google.Android.Gms.Games.Stats
{
public interface PlayerStats
{
float getAverageSessionLength();

float getChurnProbability();

int getDaysSinceLastPlayed();

int getNumberOfPurchases();

int getNumberOfSessions();

float getSessionPercentile();

float getSpendPercentile();

float getSpendProbability();

float getHighSpenderProbability();

float getTotalSpendNext28Days();

}
}
namespace Com.Google.Android.Gms.Games.Stats
{
public interface Stats
{
global::Com.Google.Android.Gms.Common.Api.PendingResult<global::Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);

}
}
namespace Com.Google.Android.Gms.Games.Stats
{
public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result
{
/// <summary>
/// Gives the PlayerStats whose getters expose session, purchase and spend figures.
/// </summary>
global::Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();

}
}
