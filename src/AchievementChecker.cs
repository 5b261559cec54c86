/*
 * Maps a progress value to the achievements it reaches. Each Check method takes one id list from
 * the serialized AchievementList and keeps every id whose threshold field is at or below the
 * value. It returns null when none match. Start reads a per-achievement flag from PlayerPrefs
 * under a key prefixed by the save version.
 */
using UnityEngine;
using System.Linq;
using System;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi;

public class AchievementChecker : Singleton<AchievementChecker>
{

    [SerializeField]
    private AchievementList m_AchievementListParam  = null;
    public AchievementList AchieveParam { get { return m_AchievementListParam; } }

    void Start()
    {
        foreach (var param in AchieveParam.Param)
        {
            // A missing key reads as 0, so an achievement with no stored flag counts as locked;
            // changing Property.SAVE_VERSION changes the key that is read.
            bool unlocked = (PlayerPrefs.GetInt(Property.SaveVersion() + "GP_UNLOCKED_" + param.NativeIDKey, 0) == 1);
        }

    }
    void Update()
    {

    }

    public int[] CheckDistance( int iValue )
    {
        // Example: thresholds 100, 500 and 1000 with iValue 600 give the ids for 100 and 500; a
        // value equal to a threshold counts as reached.
        int[] result = AchieveParam.DistanceIDList.Where( id => iValue >= AchieveParam.GetParam( id ).Distance ).ToArray();

        if( result.Count() > 0)
        {
            return result;
            
        }
        
        // Callers must check for null here, as with every other Check method.
        return null;
    }

    public int[] CheckFriendCount( int iValue )
    {
        int[] result = AchieveParam.FriendIDList.Where( id => iValue >= AchieveParam.GetParam( id ).Friend ).ToArray();

        if( result.Count() > 0 )
        {
            return result;
        }

        return null;
    }

    public int[] CheckFallFriendCount( int iValue )
    {
        int[] result = AchieveParam.FallFriendIDList.Where( id => iValue >= AchieveParam.GetParam( id ).FallFriendCount ).ToArray();

        if( result.Count() > 0 )
        {
            return result;
        }

        return null;
    }

    public int[] CheckTotalPlayCount( int iValue )
    {
        int[] result = AchieveParam.TotalPlayCntIDList.Where( id => iValue >= AchieveParam.GetParam( id ).TotalPlayCount ).ToArray();

        if( result.Count() > 0 )
        {
            return result;
        }

        return null;
    }

    public int[] CheckStaircaseCount( int iValue )
    {
        int[] result = AchieveParam.StaircaseCntIDList.Where( id => iValue >= AchieveParam.GetParam( id ).StaircaseCount ).ToArray();

        if( result.Count() > 0 )
        {
            return result;
        }

        return null;
    }
}
