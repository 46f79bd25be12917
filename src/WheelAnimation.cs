using System.Collections;
using UnityEngine;

/// <summary>
/// Spins the wheel that shows what to hit: it stops on one of the eight GEEMYWHEELPOS segments, 45
/// degrees each, so segment n stands at n * 45 degrees.
/// </summary>
public class WheelAnimation : MonoBehaviour
{
    public const float SEGMENTANGLE = 45f;
    public const int FULLTURNS = 3;
    public const float ROTATIONTIME = 2.0f;

    public Transform m_transWheel;

    private float m_fAngle;

    public IEnumerator WheelRotate(int nIndex)
    {
        float fStart = m_fAngle;
        float fEnd = fStart - (fStart % 360f) + FULLTURNS * 360f + nIndex * SEGMENTANGLE;
        float t = 0;

        while (t < ROTATIONTIME)
        {
            t += Time.deltaTime;
            SetAngle(GameManager.EaseOutBounce(fStart, fEnd, ROTATIONTIME, Mathf.Min(t, ROTATIONTIME)));
            yield return null;
        }
        SetAngle(fEnd);
    }

    public void Reset()
    {
        SetAngle(0);
    }

    private void SetAngle(float fAngle)
    {
        m_fAngle = fAngle;
        m_transWheel.eulerAngles = new Vector3(0, 0, fAngle % 360f);
    }
}
