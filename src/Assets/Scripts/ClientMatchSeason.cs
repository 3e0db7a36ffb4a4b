/*
 * Keeps the client's copy of the match season, the player's record, rivals and last reward, and
 * stamps each arrival with Time.time.
 */
using System.Collections.Generic;
using CSNetBase;
using UnityEngine;

public class ClientMatchSeason
{
    //! 이 시간 이후 로 해야 서버 갱신된 정보임
    public float mSeasonReceiveTime;

    /// <summary>
    /// Time.time of the latest SetSeasonRecord, including calls made through OnBattleSeasonReward.
    /// </summary>
    public float mRecordReceiveTime;

    //! Rival info
    public MatchSeason mSeasonData = new MatchSeason();
    public BattleSeasonRecord mySeasonRecords = new BattleSeasonRecord();
    public List<BattleRival> Rivals = new List<BattleRival>();
    public BattleSeasonReward mBattleSeasonReward = new BattleSeasonReward();

    public ClientMatchSeason()
    {

    }

    public void InitSeason(MatchSeason seasonData)
    {
        mSeasonReceiveTime = Time.time;
        mSeasonData = seasonData;
    }

    public void SetSeasonRecord(BattleSeasonRecord rcd)
    {
        mySeasonRecords = rcd;
        mRecordReceiveTime = Time.time;
    }

    /// <summary>
    /// The rank change is read before SetSeasonRecord replaces the old record; e.g. old rank 10 and
    /// new rank 7 give 3.
    /// </summary>
    public void OnBattleSeasonReward( BattleSeasonReward reward , ref int rankUpdate )
    {
        mBattleSeasonReward = reward;
        rankUpdate = ( int )mySeasonRecords.nSeasonRank - ( int )reward.record.nSeasonRank;
        SetSeasonRecord(reward.record);
    }

    /// <summary>
    /// Returns a new empty group instead of null when no id matches.
    /// </summary>
    public MatchSeasonGroup GetGroup(uint nGroupId)
    {
        foreach (MatchSeasonGroup g in mSeasonData.Groups)
        {
            if (g.nSeasonGroup == nGroupId)
            {
                return g;
            }
        }
        return new MatchSeasonGroup();
    }
}
