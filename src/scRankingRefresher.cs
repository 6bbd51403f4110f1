/*
 * Keeps the ranking data fresh. A per-frame loop re-requests the top rankers once the time since
 * the last refresh passes RankingRefreshTime. QueryRefresh allows a manual request only after
 * RankingRefreshMinTime has passed, and otherwise shows a cooldown message. Both paths go through
 * _queryrank, whose querying flag keeps a single request in flight.
 */
using UnityEngine;

using System.Collections;
using WELRIRIO;
using System.Collections.Generic;

public class scRankingRefresher : WELRIRIO.scSingleToneForMB<scRankingRefresher>
{
	private void Start ()
	{
		mainloop().VPlay();
	}

	IEnumerator mainloop ()
	{
		while (true) {
			if (SingleTone <LoginCache> .Instance.TimeFromLogin.CurrentUTC - Request.ToGameServer.TopRankers.LastRankingRefreshTime > RefTable.StubValues.RankingRefreshTime) {

				yield return _queryrank().VPlay();

				// After a refresh, an open ranking screen is rebuilt from the saved TopRankings,
				// keeping the ranking type it already shows.
				if (scRankingMain.Instance.IsShowing) {
					scRankingMain.Instance.Initialize(
						scRankingMain.Instance.CurrentShowingRankingType,
						HDModel.StatusHolder <WELRIRIO.SaveData> .Instance.TopRankings
					);
				}


			}
			yield return null;
		}
	}


	private bool querying;

	public CoroutineClass QueryRefresh ()
	{
		if (SingleTone <LoginCache> .Instance.TimeFromLogin.CurrentUTC - Request.ToGameServer.TopRankers.LastRankingRefreshTime > RefTable.StubValues.RankingRefreshMinTime) {
			return _queryrank().VPlay();
		} else {
			return _cantquery().VPlay();
		}
	}

	IEnumerator _queryrank ()
	{
		if (!querying) {
			querying = true;
			var ranking_request = new Request.ToGameServer.TopRankers();

			yield return ranking_request.Waiter;

			querying = false;
		}
	}


	IEnumerator _cantquery ()
	{
		scSingleToneForMB<scMessageNoty>.Instance.MessageStart("RankRefreshCoolMessage".LocaleIt((int)RefTable.StubValues.RankingRefreshMinTime.TotalMinutes), 0.35f, 0.03f);
		yield break;
	}



}
