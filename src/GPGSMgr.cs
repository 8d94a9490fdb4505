// Google Play Games for the game: signs in, keeps the cloud save (SaveManager.GetSaveData / GetLoadData,
// shown by PopupCloudData), reports achievements (ids in GPGSIds, named after the quests' steps) and
// leaderboard scores, and opens their views through the client GooglePlayGames.PlayGamesClient.
using System.Reflection;
using UnityEngine;
using GooglePlayGames;
using CALMENO;

public class GPGSMgr : MonoBehaviour
{
    public static GPGSMgr single;

    public bool bLogin = false;

    private const string strCloudName = "GameData";
    // MawangKey eMWTest.. 순서 (GC.GetQuestStatus 의 환생 퀘스트 순서와 같다)
    private static string[] aryMawangName = { "lilith", "elizabeth", "rebecca", "emma", "tania", "floria", "meriel" };

    private void Awake()
    {
        if (single != null)
        {
            Destroy(gameObject);
            return;
        }

        single = this;
        DontDestroyOnLoad(gameObject);
    }

    public void InitializeGPGS()
    {
        PlayGamesClient.Authenticate((bSuccess) =>
        {
            bLogin = bSuccess;
            Debug.Log("GPGS Login : " + bLogin);
        });
    }

    #region Cloud

    public void CloudSave()
    {
        if (!bLogin)
            return;

        PlayGamesClient.SaveGame(strCloudName, SaveManager.GetSaveData(), (bSuccess) =>
        {
            Debug.Log("CloudSave : " + bSuccess);

            if (PopupCloudData.obj != null && PopupCloudData.obj.eState == PopupCloudData.State.eCloudSaving)
            {
                PopupCloudData.obj.SetState(bSuccess ? PopupCloudData.State.eCloudLoading : PopupCloudData.State.eCloudSaveFailed);
            }
        });
    }

    public void CloudLoad()
    {
        PlayGamesClient.LoadGame(strCloudName, (bSuccess, bytes) =>
        {
            if (!bSuccess)
            {
                OnCloudLoadFailed();
                return;
            }

            // 빈 데이터는 GetLoadData 가 OnCloudLoadFailed 로 돌려보낸다
            SaveManager.GetLoadData(bytes);
        });
    }

    public void OnCloudLoadFailed()
    {
        Debug.Log("CloudLoad Failed");

        if (PopupCloudData.obj != null)
        {
            PopupCloudData.obj.SetState(PopupCloudData.State.eCloudLoadFailed);
        }
    }

    #endregion

    #region Achievement / Leaderboard

    // 보스전 후 : 지금까지 달성한 퀘스트 단계의 업적을 모두 보고
    public void CheckAchievement()
    {
        foreach (var pair in GC.current.dictQuest)
        {
            for (int nStep = 1; nStep <= pair.Value; ++nStep)
            {
                CheckAchievement(pair.Key, nStep);
            }
        }
    }

    // 퀘스트 단계 달성 : 그 단계 목표값(listMax)이 이름에 들어간 업적
    public void CheckAchievement(QuestType eType, int nStep)
    {
        QuestData data = BData.GetQuest(eType);
        if (nStep < 1 || nStep > data.listMax.Count)
            return;

        string strFormat = GetAchievementFormat(eType);
        if (strFormat == null)
            return;

        ReportAchievement(string.Format(strFormat, data.listMax[nStep - 1]));
    }

    // 그 마왕으로 새 게임 시작
    public void CheckAchievementMawang(MawangKey eMawang)
    {
        if (eMawang < MawangKey.eMWTest || (int)eMawang >= aryMawangName.Length)
            return;

        ReportAchievement("achievement_" + aryMawangName[(int)eMawang]);
    }

    public void ShowAchievement()
    {
        if (!bLogin)
            return;

        PlayGamesClient.ShowAchievementsUI();
    }

    public void ShowLeaderboard()
    {
        if (!bLogin)
            return;

        PlayGamesClient.ShowLeaderboardUI();
    }

    // 도전 모드는 그 모드의 순위표, 아니면 마왕의 순위표와 난이도(어려움/시련)의 순위표
    public void ReportLeaderBoard(MawangKey eMawang, ChallengeBattleKey eChallenge, int nDifficult, long uScore)
    {
        if (eChallenge != ChallengeBattleKey.eNone)
        {
            string[] aryChallengeName = { "metronome", "choose_a_or_b", "protect_your_lord", "a_poor_tenant", "broken_illusion", "fate_unknown", "earthquake" };
            ReportScore("leaderboard_challenge_mode_" + aryChallengeName[(int)eChallenge], uScore);
            return;
        }

        if (eMawang >= MawangKey.eMWTest && (int)eMawang < aryMawangName.Length)
            ReportScore("leaderboard_" + aryMawangName[(int)eMawang], uScore);

        DifficultType eDiffType = BData.GetDifficultData(nDifficult).eType;
        if (eDiffType == DifficultType.eHard)
            ReportScore("leaderboard_hard", uScore);
        else if (eDiffType == DifficultType.eOrdeal)
            ReportScore("leaderboard_trial", uScore);
    }

    #endregion

    // 퀘스트 종류 -> 업적 이름 ({0} = 단계 목표값)
    private static string GetAchievementFormat(QuestType eType)
    {
        string strType = eType.ToString();
        if (strType.StartsWith("eSurvivalDaysDiff"))
        {
            int nDiff = int.Parse(strType.Substring("eSurvivalDaysDiff".Length));
            return "achievement_survive_{0}_days_in_difficulty_level_" + (nDiff <= 10 ? "hard_" + nDiff : "trial_" + (nDiff - 10)) + "_or_higher";
        }
        if (strType.StartsWith("eSurvivalLeastGradeMonster"))
        {
            return "achievement_survive_{0}_days_with_only_" + strType.Substring("eSurvivalLeastGradeMonster".Length) + "starred_monsters_or_below";
        }

        switch (eType)
        {
            case QuestType.eSurvivalDays:               return "achievement_survive_{0}_days_in_any_difficulty";
            case QuestType.eLilithRebirthLv:            return "achievement_reach_lilith_rebirth_lv{0}";
            case QuestType.eElizabethRebirthLv:         return "achievement_reach_elizabeth_rebirth_lv{0}";
            case QuestType.eRebeccaRebirthLv:           return "achievement_reach_rebecca_rebirth_lv{0}";
            case QuestType.eEmmaRebirthLv:              return "achievement_reach_emma_rebirth_lv{0}";
            case QuestType.eTaniaRebirthLv:             return "achievement_reach_tania_rebirth_lv{0}";
            case QuestType.eFloriaRebirthLv:            return "achievement_reach_floria_rebirth_lv{0}";
            case QuestType.eMaryElleRebirthLv:          return "achievement_reach_marielle_rebirth_lv{0}";
            case QuestType.eNoCultureSurvival:          return "achievement_survive_{0}_days_without_opening_monster_egg";
            case QuestType.eNoDearlerSurvival:          return "achievement_survive_{0}_days_without_using_merchant";
            case QuestType.eSpecialModiRoomOneGame:     return "achievement_perform_{0}_special_upgrade_or_more_in_a_single_game";
            case QuestType.eSpecialModiMonsterOneGame:  return "achievement_perform_{0}_fusion_or_more_in_a_single_game";
            case QuestType.eNoSpecialModiRoomSurvival:  return "achievement_survive_{0}_days_without_special_upgrade";
            case QuestType.eMonsterBatch:               return "achievement_deploy_{0}_or_more_monsters_in_the_dungeon";
            case QuestType.eBuildTrap:                  return "achievement_install_{0}_or_more_traps_in_the_dungeon";
            case QuestType.eNoMWUpgradeSurvival:        return "achievement_survive_{0}_days_without_enhancing_dark_lord";
            case QuestType.eNoBuildFunctionSurvival:    return "achievement_survive_{0}_days_without_installing_facility_rooms";
            case QuestType.eOneMonsterAccRage:          return "achievement_overlap_{0}_or_more_fury_on_a_single_monster";
            case QuestType.eMWLv:                       return "achievement_reach_dark_lord_lv{0}";
            case QuestType.eSurvivalNoRest:             return "achievement_survive_{0}_days_without_choosing_rest";
            case QuestType.eSurvivalNoTrap:             return "achievement_survive_{0}_days_without_installing_traps";
            case QuestType.eSurvivalNoEvent:            return "achievement_survive_{0}_days_without_choosing_event";
            case QuestType.eHighestDamage:              return "achievement_inflict_{0}_damage_or_higher_with_a_single_attack";
            case QuestType.eMaxDebuffCount:             return "achievement_give_{0}_debuffs_to_a_single_hero";
            case QuestType.eSurvivalNoSpecial:          return "achievement_survive_{0}_days_without_choosing_elite_battle";
            case QuestType.eSurvivalNoMonster:          return "achievement_survive_{0}_days_without_deploying_additional_monsters";
            case QuestType.eMaxGold:                    return "achievement_possess_{0}_gold";
            case QuestType.ePerfectGame:                return "achievement_play_{0}_battles_where_no_hero_entered_the_dark_lords_room_in_1_game";
        }
        return null;
    }

    // GPGSIds 의 상수 이름으로 id 를 찾는다 (없으면 null)
    private static string GetId(string strName)
    {
        FieldInfo field = typeof(GPGSIds).GetField(strName, BindingFlags.Public | BindingFlags.Static);
        return field != null ? (string)field.GetValue(null) : null;
    }

    private void ReportAchievement(string strName)
    {
        string strID = GetId(strName);
        if (strID == null)
        {
            Debug.Log("GPGS no achievement : " + strName);
            return;
        }
        if (!bLogin)
            return;

        PlayGamesClient.ReportProgress(strID, 100.0, (bSuccess) => Debug.Log("ReportProgress " + strName + " : " + bSuccess));
    }

    private void ReportScore(string strName, long uScore)
    {
        string strID = GetId(strName);
        if (strID == null || !bLogin)
            return;

        PlayGamesClient.ReportScore(uScore, strID, (bSuccess) => Debug.Log("ReportScore " + strName + " : " + bSuccess));
    }
}
