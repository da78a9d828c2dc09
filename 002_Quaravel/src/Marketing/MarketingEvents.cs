/*
 * Named kinds of marketing events, such as authorization outcomes, purchases and token expiry,
 * plus where a connection came from.
 */
using UnityEngine;

namespace Quaravel.Marketing
{
enum MarketingEventType
{
	AuthorizationSuccess,
	AuthorizationFailure,
	AuthorizationCancelled,
	AchievementAwarded,
	LeaderboardScoreSubmitted,
	AppleIAPSucceeded,
	GoogleIAPSucceeded,
	PaymentHacked,
	SimpleSignupUpgradeAttempt,
	AccessTokenExpired
}
enum ConnectSource {
	appswitch,
	weblogin,
	download,
}


}
