/*
 * Runs the round-based game loop, using static and instance state that GameUI and each
 * GeemyActions also read and write. Menu events start either the tutorial or StartGame. StartGame
 * spawns pieces, and between rounds RandomGeemy picks the target with SelectGeemieToHit and
 * SetGeemiesToHit, spins the wheel, then lifts m_bBreak. Pieces report back through the static
 * methods: DecreaseGeemyCount counts target spawns toward the round quota, ReduceLives records a
 * miss, and IsGameOver ends the loop. GameOver then lowers the pieces and submits the score;
 * ResetSettings restores the statics before a fresh game, since static fields keep their values
 * between games.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public const string FIRSTTIMEPLAYING = "FIRSTTIMEPLAYING";
    public const int MAXSTARTGEEMIES = 3;
    public const int MINSTARTGEEMIES = 1;

    public const float MAXSPAWNDELAY = 0.2f;
    public const float MINSPAWNDELAY = 0.2f;
    public const float MAXEASYUPDELAY = 1.5f;
    public const float MINEASYUPDELAY = 1.0f;
    public const float MAXHARDUPDELAY = 1f;
    public const float MINHARDUPDELAY = 0.5f;
    public const float MAXINSANEUPDELAY = 0.2f;
    public const float MININSANEUPDELAY = 0.1f;
    public const float MAXBONUSROUNDWAIT = 8.0f;
    public const float MINBONUSROUNDWAIT = 5.0f;
    
    public const float WAITBEFOREWHEEL = 1.0f;
    public const float WAITAFTERWHEEL = 0.5f;
    public const float WAITBETWEENSTATES = 0.2f;

    public const float TEXTANIMTIME = 0.5f;

    /// <summary>
    /// True while a round is being set up; StartGame spawns nothing while it is set, and
    /// RandomGeemy clears it only after the wheel has finished.
    /// </summary>
    public static bool m_bBreak = true;

    /// <summary>
    /// Number of pieces currently up; StartGame stops spawning at 7, and RandomGeemy sets it back
    /// to zero each round.
    /// </summary>
    public static int m_nGeemiesUp;
    public GeemyActions[] m_arrGeemies;

    /// <summary>
    /// Target-type spawns still owed this round; the round ends once this reaches zero and no piece
    /// is up.
    /// </summary>
    private static int m_nGeemyToSpawn;

    private WheelAnimation m_wheelAnim;
    private static GameObject m_missedObject;

    public static int m_nRound;
    public static float m_curMaxUpDelay { get; private set; }
    public static float m_curMinUpDelay { get; private set; }
    private static float m_curMaxSpawnDelay;
    private static float m_curMinSpawnDelay;
    private static int m_curMaxSpawnGeemies;
    private static int m_curMinSpawnGeemies;

    private static GameUI m_gameUI;
    public static int m_nPoints;
    public static int m_nLastGameGems;
    public static int m_nGems;
    private static int m_nBonusRound;
    public static bool m_bBonusRound;

    private bool m_bTutorialDone;

    // Geemy type that the player needs to hit:
    private static int m_typeGeemiesToHit = -1;
    /// <summary>
    /// With one life, a single miss ends the game; OnContinue sets it back to 1.
    /// </summary>
    private static int m_nLives = 1;

    void Awake()
    {
        m_wheelAnim = GetComponent<WheelAnimation>();
        m_gameUI = GetComponent<GameUI>();
        Debug.Log("No of Geemies: " + m_arrGeemies.Length);
        MenuUI.OnGameStart += OnGameStart;
        MenuUI.OnContinue += OnContinue;
        MenuUI.OnTutorialClosed += OnTutorialComplete;
        MenuUI.OnHomeButtonPressed += OnHomePressed;
    }

    /// <summary>
    /// Random.Range(0, 70) returns 0 to 69, so dividing by 10 gives a wheel index from 0 to 6; the
    /// spins repeat until OnTutorialComplete sets m_bTutorialDone.
    /// </summary>
    IEnumerator StartTutorial()
    {
        while(!m_bTutorialDone)
        {
            int nGeemieTut = (Random.Range(0, 70) / 10);
            yield return m_wheelAnim.WheelRotate(nGeemieTut);
            yield return new WaitForSeconds(WAITBEFOREWHEEL);
        }
    }

    /// <summary>
    /// Each pass yields either a frame or a spawn delay, except when the random pick is already up:
    /// then continue picks again within the same frame. RandomGeemy, started first, sets up round
    /// one alongside this loop.
    /// </summary>
    IEnumerator StartGame()
    {
        StartCoroutine(RandomGeemy());
        while (!IsGameOver())
        {
            if(m_bBreak)
            {
                yield return new WaitForEndOfFrame();
            }
            else if (m_nGeemiesUp >= 7)
                yield return new WaitForEndOfFrame();
            else if(m_nGeemyToSpawn<=0)
            {
                // The next round starts only after the last piece has gone down; RandomGeemy sets
                // m_bBreak before its first yield, so this branch is not entered again while the
                // wheel spins.
                if (m_nGeemiesUp <= 0)
                    StartCoroutine(RandomGeemy());
                yield return new WaitForEndOfFrame();
            }
            else
            {
                int nRand = Random.Range(0, m_arrGeemies.Length);
                if (m_arrGeemies[nRand].m_bActive)
                    continue;
                m_arrGeemies[nRand].StartUp();

                // With both delay constants at 0.2 this is always 0.2 seconds, and it is waited
                // even when StartUp declined to spawn.
                float fSpawnDelay = Random.Range(m_curMinSpawnDelay, m_curMaxSpawnDelay);
                yield return new WaitForSeconds(fSpawnDelay);           
            }    
        }
        GameOver();
    }

    /// <summary>
    /// Puts every per-game value back to its start and reloads gems from ProgressData, so
    /// m_nLastGameGems can measure this session's gain. m_nRound starts at 0, so the first
    /// SelectGeemieToHit call makes it 1.
    /// </summary>
    private void ResetSettings()
    {
        m_nRound = 0;
        m_nPoints = 0;
        m_nGems = ProgressData.Gems;
        m_nLastGameGems = m_nGems;
        m_nLives = 1;
        m_bBonusRound = false;
        // Round 6 is the earliest bonus round, because SelectGeemieToHit handles rounds 1 to 5
        // before it checks for a bonus.
        m_nBonusRound = 6; 
        m_curMaxUpDelay = MAXEASYUPDELAY;
        m_curMinUpDelay = MINEASYUPDELAY;
        m_curMaxSpawnDelay = MAXSPAWNDELAY;
        m_curMinSpawnDelay = MINSPAWNDELAY;
        m_curMaxSpawnGeemies = MAXSTARTGEEMIES;
        m_curMinSpawnGeemies = MINSTARTGEEMIES;
        m_gameUI.m_textScore.text = "0";
        m_gameUI.m_textGems.text = m_nGems.ToString();
        m_gameUI.flashingLights.m_curState = GAMESTATES.ROUNDDONE;
        for (int a = 0; a < m_arrGeemies.Length; a++)
        {
            m_arrGeemies[a].ResetGeemy();
        }

        m_wheelAnim.Reset();
        m_missedObject = null;
    }

    IEnumerator RandomGeemy()
    {
        m_bBreak = true;
        m_gameUI.flashingLights.m_curState = GAMESTATES.ROUNDDONE;

        int nGeemie = SelectGeemieToHit();
        SetGeemiesToHit(nGeemie);
        // SelectGeemieToHit has just run, so its new limits apply here; integer Random.Range
        // excludes the maximum, so round 1 (1, 3) gives a quota of 1 or 2 and round 2 (3, 5) gives
        // 3 or 4.
        m_nGeemyToSpawn = Random.Range(m_curMinSpawnGeemies, m_curMaxSpawnGeemies);

        yield return new WaitForSeconds(WAITBEFOREWHEEL);
        yield return m_wheelAnim.WheelRotate(nGeemie);
        yield return new WaitForSeconds(WAITAFTERWHEEL);

        // The state-text sequence plays only when the round number is 1.
        if (m_nRound == 1)
            yield return m_gameUI.ChangeText();

        m_gameUI.flashingLights.m_curState = GAMESTATES.GAME;
        m_nGeemiesUp = 0;    

        m_bBreak = false;
    }

    /// <summary>
    /// Advances m_nRound and returns a wheel index while tuning difficulty. Rounds 1–2 pick 0–2,
    /// rounds 3–4 pick 3–5, round 5 is THREE with hard up-delays, bonus rounds are GEM with insane
    /// up-delays, rounds 6–10 pick 0–6 with hard up-delays, and later rounds pick 0–6 with insane
    /// up-delays. Limits set here carry into later rounds until they are changed.
    /// </summary>
    private int SelectGeemieToHit()
    {
        // Round 0 means nothing has been played yet, so there is nothing to report.
        if (m_nRound != 0)
            UnityAnalyticsManager.E_RoundCompleted(m_nRound);

        m_nRound++;
        m_bBonusRound = false;

        if (m_nRound <= 2)
        {
            if(m_nRound == 2)
            {
                m_curMaxSpawnGeemies = 5;
                m_curMinSpawnGeemies = 3;
            }
            // Random.Range(0, 30) returns 0 to 29, so dividing by 10 gives 0, 1 or 2 with equal
            // odds.
            return (Random.Range(0, 30) / 10);
        }
        else if (m_nRound <= 4)
        {
            if (m_nRound == 3)
            {
                m_curMaxSpawnGeemies = 7;
                m_curMinSpawnGeemies = 4;
            }
            else if(m_nRound == 4)
            {
                m_curMaxSpawnGeemies = 9;
                m_curMinSpawnGeemies = 5;
            }
            return (Random.Range(30, 60) / 10);
        }
        else if (m_nRound <= 5)
        {
            m_curMaxUpDelay = MAXHARDUPDELAY;
            m_curMinUpDelay = MINHARDUPDELAY;
            m_curMaxSpawnGeemies = 15;
            m_curMinSpawnGeemies = 7;
            return (int)GEEMYWHEELPOS.THREE;
        }
        else if (m_nBonusRound == m_nRound)
        {
            m_curMaxUpDelay = MAXINSANEUPDELAY;
            m_curMinUpDelay = MININSANEUPDELAY;
            m_curMaxSpawnGeemies = 15;
            m_curMinSpawnGeemies = 10;
            m_bBonusRound = true;
            // The float range is truncated, so the next bonus comes 5 to 8 rounds later; for
            // example, round 6 plus 6.7 gives round 12.
            m_nBonusRound = m_nRound + (int)Random.Range(MINBONUSROUNDWAIT, MAXBONUSROUNDWAIT);
            return (int)GEEMYWHEELPOS.GEM;
        }
        else if (m_nRound <= 10)
        {
            m_curMaxUpDelay = MAXHARDUPDELAY;
            m_curMinUpDelay = MINHARDUPDELAY;
            m_curMaxSpawnGeemies = 15;
            m_curMinSpawnGeemies = 7;
            return (Random.Range(0, 70) / 10);
        }

        m_curMaxUpDelay = MAXINSANEUPDELAY;
        m_curMinUpDelay = MININSANEUPDELAY;
        m_curMaxSpawnGeemies = 15;
        m_curMinSpawnGeemies = 7;
        return (Random.Range(0, 70) / 10);
    }

    /// <summary>
    /// True only when every bit of type is set in the target mask, so a two-colour wheel result
    /// accepts either colour. The initial mask of -1 has all bits set, so every type counts as a
    /// target before the first spin.
    /// </summary>
    public static bool IsCorrectGeemy(GEEMYTYPE type)
    {
        if ((m_typeGeemiesToHit & (int)type) != (int)type)
            return false;

        return true;
    }

    public static void DecreaseGeemyCount()
    {
        m_nGeemyToSpawn--;
    }

    /// <summary>
    /// StartUp decrements only while this is false, so a spawn never pushes the counter below zero.
    /// </summary>
    public static bool GeemySpawnLimitReached()
    {
        return m_nGeemyToSpawn == 0;
    }

    /// <summary>
    /// Turns a flag value into an index into GeemyActions.m_Geemies; any other value, including a
    /// combined flag, gives NONE.
    /// </summary>
    public static GEEMYINDEX GetGeemyIndex(GEEMYTYPE type)
    {
        switch(type)
        {
            case GEEMYTYPE.PINK:
                return GEEMYINDEX.PINK;
            case GEEMYTYPE.YELLOW:
                return GEEMYINDEX.YELLOW;
            case GEEMYTYPE.BLUE:
                return GEEMYINDEX.BLUE;
            case GEEMYTYPE.GEM:
                return GEEMYINDEX.GEM;
        }
        return GEEMYINDEX.NONE;
    }

    public static GEEMYTYPE GetGeemyFlagValue(GEEMYINDEX nGeemyindex)
    {
        switch (nGeemyindex)
        {
            case GEEMYINDEX.PINK:
                return GEEMYTYPE.PINK;
            case GEEMYINDEX.YELLOW:
                return GEEMYTYPE.YELLOW;
            case GEEMYINDEX.BLUE:
                return GEEMYTYPE.BLUE;
            case GEEMYINDEX.GEM:
                return GEEMYTYPE.GEM;
        }
        return GEEMYTYPE.NONE;
    }

    public static void IncreaseScores(GEEMYTYPE nGeemyType)
    {
        m_gameUI.IncreaseScores(nGeemyType);
    }

    /// <summary>
    /// Only the first missed piece is kept, so GameOver raises that one even if more misses land
    /// before the loop checks IsGameOver.
    /// </summary>
    public static void ReduceLives(GameObject gameobject)
    {
        if (m_missedObject == null)
            m_missedObject = gameobject;
        m_nLives--;
    }

    public static bool IsGameOver()
    {
        return m_nLives <= 0;
    }

    /// <summary>
    /// Turns a wheel index into a bit mask of accepted types by OR-ing flag values; an index with
    /// no case leaves the previous mask as it was.
    /// </summary>
    public static void SetGeemiesToHit(int nIndex)
    {
        GEEMYWHEELPOS type = (GEEMYWHEELPOS)nIndex;
        
        switch(type)
        {
            case GEEMYWHEELPOS.BLUE:
                m_typeGeemiesToHit = (int)GetGeemyFlagValue(GEEMYINDEX.BLUE);
                break;
            case GEEMYWHEELPOS.PINK:
                m_typeGeemiesToHit = (int)GetGeemyFlagValue(GEEMYINDEX.PINK);
                break;
            case GEEMYWHEELPOS.YELLOW:
                m_typeGeemiesToHit = (int)GetGeemyFlagValue(GEEMYINDEX.YELLOW);
                break;
            case GEEMYWHEELPOS.TWO_B_P:
                m_typeGeemiesToHit = (int)GetGeemyFlagValue(GEEMYINDEX.BLUE) | (int)GetGeemyFlagValue(GEEMYINDEX.PINK);
                break;
            case GEEMYWHEELPOS.TWO_Y_B:
                m_typeGeemiesToHit = (int)GetGeemyFlagValue(GEEMYINDEX.YELLOW) | (int)GetGeemyFlagValue(GEEMYINDEX.BLUE);
                break;
            case GEEMYWHEELPOS.TWO_Y_P:
                m_typeGeemiesToHit = (int)GetGeemyFlagValue(GEEMYINDEX.YELLOW) | (int)GetGeemyFlagValue(GEEMYINDEX.PINK);
                break;
            case GEEMYWHEELPOS.THREE:
                m_typeGeemiesToHit = (int)GetGeemyFlagValue(GEEMYINDEX.BLUE) | (int)GetGeemyFlagValue(GEEMYINDEX.PINK) | (int)GetGeemyFlagValue(GEEMYINDEX.YELLOW);
                break;
            case GEEMYWHEELPOS.GEM:
                m_typeGeemiesToHit = (int)GetGeemyFlagValue(GEEMYINDEX.GEM);
                break;
        }
        
    }

    public static int GetGemsForRound()
    {
        return m_nGems - m_nLastGameGems;
    }

    /// <summary>
    /// Bounce ease-out on normalised time: the thresholds 1/2.75, 2/2.75 and 2.5/2.75 split it into
    /// four arcs, and 0.75, 0.9375 and 0.984375 are the arc floors. At time = duration the last arc
    /// gives 7.5625 × 0.04545² + 0.984375 = 1, so the result is end.
    /// </summary>
    public static float EaseOutBounce(float start, float end, float easeOutDuration, float time)
    {
        time = time / easeOutDuration;
        end = end - start;

        if (time < 0.36363637f)
            return end * (7.5625f * time * time) + start;

        if (time < 0.72727275f)
        {
            time -= 0.54545456f;
            return end * (7.5625f * time * time + 0.75f) + start;
        }

        if (time < 0.90909091)
        {
            time -= 0.81818182f;
            return end * (7.5625f * time * time + 0.9375f) + start;
        }

        time -= 0.95454544f;
        return end * (7.5625f * time * time + 0.984375f) + start;
    }

    /// <summary>
    /// Back ease-out: normalised time runs from -1 to 0, so the value goes from start to end and
    /// overshoots on the way. GeemyActions passes duration 1.2 with time near 1, which gives a
    /// factor of about 1.058, so the piece stops about 6% past its up position.
    /// </summary>
    public static float EaseOutBack(float start, float end, float easeOutDuration, float time, float overShootAmmount=1.70158f)
    {
        end = end - start;
        float s = overShootAmmount;
        time = (time / easeOutDuration) - 1f;
        return end * ((time) * time * ((s + 1) * time + s) + 1f) + start;
    }

    void OnGameStart()
    {
        ResetSettings();
        // The tutorial runs only while the preference key has never been written;
        // OnTutorialComplete writes 1.
        if (PlayerPrefs.GetInt(FIRSTTIMEPLAYING, -1) == -1)
        {
            MenuUI.OnTutorialShow();
            StartCoroutine(StartTutorial());
        }
        else
            StartCoroutine(StartGame());
    }

    /// <summary>
    /// Resumes after a loss without resetting score or difficulty; m_nRound is decremented so that
    /// RandomGeemy's increment replays the same round number.
    /// </summary>
    void OnContinue()
    {
        m_nLives = 1;
        m_nRound--;
        m_missedObject = null;
        for (int a = 0; a < m_arrGeemies.Length; a++)
        {
            m_arrGeemies[a].ResetGeemy();
        }
        m_nGems = ProgressData.Gems;
        m_nLastGameGems = m_nGems;
        StartCoroutine(StartGame());
    }

    public void GameOver()
    {
        // This stops only this object's coroutines; each piece keeps its own running coroutines.
        StopAllCoroutines();
        for (int a = 0; a < m_arrGeemies.Length; a++)
        {
            // The missed piece is raised with bStayUp true and left up to show which one ended the
            // game.
            if (m_missedObject != null && m_missedObject == m_arrGeemies[a].gameObject)
            {
                m_arrGeemies[a].StartCoroutine(m_arrGeemies[a].DoGeemyUpAnimation(true));
            }
            else
            {
                if (!m_arrGeemies[a].m_bActive)
                {
                    m_arrGeemies[a].ResetGeemy();
                    continue;
                }
                // A piece in mid-swing keeps its hammer coroutine so the hammer can finish and
                // hide; for the others, the rise and fall coroutines are stopped before lowering.
                if (!m_arrGeemies[a].m_bHammerAnimRunning)
                    m_arrGeemies[a].StopAllCoroutines();
                m_arrGeemies[a].StartCoroutine(m_arrGeemies[a].DoGeemyDownAnimation());
            }
        }
  
        // m_nLastGameGems was taken from ProgressData at start or continue, so this counts only
        // gems gained since then.
        int gemsCollected = m_nGems - m_nLastGameGems;

        MenuUI.SubmitScore(m_nPoints, gemsCollected);
    }

    public void OnTutorialComplete()
    {
        m_bTutorialDone = true;
        // Ends StartTutorial's spin loop before the game loop starts.
        StopAllCoroutines();
        PlayerPrefs.SetInt(FIRSTTIMEPLAYING, 1);
        StartCoroutine(StartGame());
    }

    public void OnHomePressed()
    {
        StopAllCoroutines();
        ResetSettings();
    }
}
