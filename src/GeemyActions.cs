/*
 * Drives one hole. StartUp picks a type and raises it, DoGeemyUpAnimation waits a random up-time
 * and lowers it, and DoGeemyDownAnimation judges the result and either reports a lost life or
 * resets the piece. HitGeemy runs the hammer swing, which awards points through GameManager when
 * the strike lands while m_bCanHit is still true. GameManager reads m_bActive and
 * m_bHammerAnimRunning, and ResetGeemy restores the per-spawn flags.
 */
using System.Collections;
using UnityEngine;

public class GeemyActions : MonoBehaviour
{
    public const float GEEMY_ANIMATION_TIME = 0.4f;
    public const float GEEMY_ANIMATION_TIME_HIT = 0.1f;

    [HideInInspector]
    public bool m_bActive;
    [HideInInspector]
    public bool m_bHit;
    [HideInInspector]
    public bool m_bCanHit;

    public GameObject[] m_Geemies;
    public GameObject[] m_GeemiesFaces;
    public Transform m_transGeemies;

    public GameObject m_dustObject;
    private Vector3 m_dustPosition;
    private ParticleSystem m_dust;
    public ParticleSystem m_stars;

    [HideInInspector]
    public bool m_bHammerAnimRunning;

    public AudioClip[] m_HammerHit;
    public AudioClip m_HammerMiss;
    public AudioClip m_HammerEmpty;
    public AudioClip m_GeemyUpSound;
    public AudioClip m_GemHitSound;

    private Vector3 m_DownPos;
    private Vector3 m_UpPos;
    private Vector3 m_HammerPos;

    private GEEMYTYPE m_CurType;
    private Transform m_transHammer;
    private float m_lastSpawn = 0f;
    private AudioSource m_audioSource;

    private Vector3 m_HammerStartRot = new Vector3(90, -20, 0);
    private Vector3 m_HammerEndRot = new Vector3(0, -20, 0);

    void Awake()
    {
        m_CurType = GEEMYTYPE.NONE;
        m_DownPos = m_transGeemies.localPosition;
        // The up position is one unit above the rest position.
        m_UpPos = m_transGeemies.localPosition + Vector3.up;

        Vector3 topPlatformPos = this.transform.localPosition + Vector3.up;
        m_HammerPos = new Vector3(topPlatformPos.x - 1.4f, topPlatformPos.y + 1.6f, topPlatformPos.z + 3.4f);
        // With this value, StartUp refuses any spawn until Time.time passes 2.2 seconds.
        m_lastSpawn = 2f;

        m_dustPosition = m_dustObject.transform.localPosition;
        m_audioSource = GetComponent<AudioSource>();
        
        // Turns each model toward the main camera, skipping the GEM index and the last element.
        for (int a = 0; a < m_Geemies.Length - 1; a++)
        {
            if (a == (int)GEEMYINDEX.GEM)
                continue;
            m_Geemies[a].transform.LookAt(Camera.main.transform);
        }
        Store.OnBackgroundChanged += OnUpdateBackground;
    }

    public void UpdateHammer(Transform newHammerTrans, AudioClip[] clips)
    {
        m_transHammer = newHammerTrans;
        m_HammerHit = clips;
    }

    public void OnUpdateBackground(StoreItem item)
    {
        Destroy(m_dustObject);
        m_dustObject = Instantiate(item.dustParticle);
        m_dustObject.transform.SetParent(transform, false);
        m_dustObject.transform.localPosition = m_dustPosition;
        m_dust = m_dustObject.GetComponent<ParticleSystem>();
    }

    void Update()
    {
        // Holds inactive pieces at the rest position every frame.
        if (m_bActive == false)
        {
            m_transGeemies.localPosition = m_DownPos;
        }
    }

    public void StartUp()
    {
        // A piece can rise again only 0.2 s after its last completed fall; before that the call
        // does nothing.
        if (m_bActive || (Time.time - m_lastSpawn) < GameManager.MAXSPAWNDELAY)
            return;

        ResetGeemy();
        m_bActive = true;

        int nRandom;
        if (GameManager.m_bBonusRound)
            nRandom = (int)GEEMYINDEX.GEM;
        else if (GameManager.m_nRound < 4)
            nRandom = Random.Range(0, 3);
        else
            nRandom = (Random.Range(0, 34) / 10);

        m_CurType = GameManager.GetGeemyFlagValue((GEEMYINDEX)nRandom);
        // Only target types count toward the round quota, and only while the quota is above zero.
        if (GameManager.IsCorrectGeemy(m_CurType) && !GameManager.GeemySpawnLimitReached())
            GameManager.DecreaseGeemyCount();

        SetGeemyActive(true);
        GameManager.m_nGeemiesUp++;
        StartCoroutine(DoGeemyUpAnimation());
    }

    public IEnumerator DoGeemyUpAnimation(bool bStayUp = false, float nDelayUp = 0.0f)
    {
        yield return new WaitForSeconds(nDelayUp);

        float t = 0;
        Vector3 start = m_transGeemies.localPosition;

        m_audioSource.clip = m_GeemyUpSound;
        m_audioSource.Play();

        while (t <= 1)
        {
            // t reaches 1 after about 0.4 s of frames.
            t += Time.deltaTime / GEEMY_ANIMATION_TIME;
            float fYPos = GameManager.EaseOutBack(start.y, m_UpPos.y, 1.2f, t, 2.70158f);

            m_transGeemies.localPosition = new Vector3(m_transGeemies.localPosition.x, fYPos, m_transGeemies.localPosition.z);
            yield return new WaitForEndOfFrame();
        }

        // The up-time is drawn from GameManager's current range, for example 1.0–1.5 s in easy
        // rounds.
        float fRand = Random.Range(GameManager.m_curMinUpDelay, GameManager.m_curMaxUpDelay);
        yield return new WaitForSeconds(fRand);

        if (bStayUp)
            yield break;

        StartCoroutine(DoGeemyDownAnimation());
    }

    public IEnumerator DoGeemyDownAnimation()
    {
        float t = 0;
        Vector3 start = m_transGeemies.localPosition;

        while (t <= 1)
        {
            // The fall lasts about 0.1 s.
            t += Time.deltaTime / GEEMY_ANIMATION_TIME_HIT;
            m_transGeemies.localPosition = Vector3.Lerp(start, m_DownPos, t);
            // The last 30% of the fall no longer accepts hits.
            if (t >= 0.7)
            {
                m_bCanHit = false;
            }

            yield return new WaitForEndOfFrame();
        }

        // A gem never costs a life, whether or not it was hit.
        if(m_CurType == GEEMYTYPE.GEM)
        {
            if (m_bHit)
                Debug.Log("Increase points");
        }
        else if ((GameManager.IsCorrectGeemy(m_CurType) && m_bHit == false) || (!GameManager.IsCorrectGeemy(m_CurType) && m_bHit == true))
        {
            // On a miss the piece is not reset, so it stays flagged active and counted in
            // m_nGeemiesUp for GameOver.
            GameManager.ReduceLives(this.gameObject);
            yield break;
        }

        ResetGeemy();
        m_lastSpawn = Time.time;
        
        GameManager.m_nGeemiesUp--;
    }

    public void HitGeemy(bool bHitGeemy)
    {
        if (bHitGeemy)
        {
            m_bHit = true;
            // Stopping the rise or up-wait keeps the scheduled fall from running; the hammer
            // coroutine starts the fall when the strike counts.
            StopAllCoroutines();
        }
        StartCoroutine(HitGeemyCoroutine(bHitGeemy));
    }

    public IEnumerator HitGeemyCoroutine(bool bgeemyhit)
    {
        m_bHammerAnimRunning = true;
        // Waits while the hammer is still shown, so a swing in progress ends before a new one
        // starts.
        while (m_transHammer.gameObject.activeSelf == true)
        {
            yield return (null);
        }

        m_transHammer.localPosition = m_HammerPos;
        m_transHammer.eulerAngles = m_HammerStartRot;
        m_transHammer.gameObject.SetActive(true);
        yield return HammerRotation(m_HammerStartRot, m_HammerEndRot);
        m_dust.Play();
        // A strike counts only when aimed at a piece while m_bCanHit is true; a wrong colour plays
        // the miss sound, and with m_bHit set it costs a life when it falls.
        if (bgeemyhit && m_bCanHit)
        {
            if(m_CurType == GEEMYTYPE.GEM)
            {
                m_audioSource.clip = m_GemHitSound;
                GameManager.IncreaseScores(m_CurType);
                m_stars.Play();
            }
            else if (GameManager.IsCorrectGeemy(m_CurType))
            {
                int nRandomSound = Random.Range(0, m_HammerHit.Length);
                m_audioSource.clip = m_HammerHit[nRandomSound];
                GameManager.IncreaseScores(m_CurType);
                m_stars.Play();
            }
            else
            {
                m_audioSource.clip = m_HammerMiss;
            }
            StartCoroutine(DoGeemyDownAnimation());
        }
        else
        {
            m_audioSource.clip = m_HammerEmpty;
        }
        m_audioSource.Play();
        yield return HammerRotation(m_HammerEndRot, m_HammerStartRot);
        m_transHammer.gameObject.SetActive(false);
        m_bHammerAnimRunning = false;
    }

    IEnumerator HammerRotation(Vector3 start, Vector3 end)
    {
        float t = 0;

        while (t <= 1)
        {
            // Each half of the swing lasts about 0.05 s.
            t += Time.deltaTime / 0.05f;
            m_transHammer.eulerAngles = Vector3.Lerp(start, end, t);

            yield return new WaitForEndOfFrame();
        }
    }

    private void SetGeemyActive(bool bActive)
    {
        int nGeemyIndex = (int)GameManager.GetGeemyIndex(m_CurType);
        if (nGeemyIndex != (int)GEEMYINDEX.NONE)
            m_Geemies[nGeemyIndex].SetActive(bActive);
    }

    public GEEMYTYPE GetCurGeemy()
    {
        return m_CurType;
    }

    public void ResetGeemy()
    {
        // Used before each rise and after each fall that costs no life.
        m_bActive = false;
        m_bHit = false;
        m_bCanHit = true;
        SetGeemyActive(false);
        m_transGeemies.localPosition = m_DownPos;
    }
}
