/*
 * Runs a chasing light trail around a ring of positions and offers a shrinking, fading text
 * animation. Awake orders the ring positions by the numbers in the children's names and caches
 * each lit marker's Image. StartFlashingLights then loops until stopped. Every 0.05 seconds it
 * shifts the trail colours back one marker and moves all markers one ring position on. The colour
 * of the trail's head depends on m_curState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlashingLights : MonoBehaviour
{
    public GAMESTATES m_curState;
    public GameObject m_objParentLightOff;

    [HideInInspector]
    public RectTransform[] m_Lights;

    [HideInInspector]
    public Image[] m_LightOnColor;

    public RectTransform[] m_LightOn;


    void Awake()
    {
        int Count = m_objParentLightOff.transform.childCount;
        m_Lights = new RectTransform[Count];
        for (int i = 0; i < Count; i++)
        {
            string name = m_objParentLightOff.transform.GetChild(i).name;

            // A child named A_3 yields 3 and goes to index 2, so the names must number 1 to
            // childCount with no gaps or repeats.
            int separator = name.IndexOf("_");
            name = name.Remove(0, separator + 1);
            int number = Convert.ToInt32(name) - 1;

            m_Lights[number] = m_objParentLightOff.transform.GetChild(i).GetComponent<RectTransform>();
        }

        m_LightOnColor = new Image[m_LightOn.Length];
        for (int i = 0; i < m_LightOn.Length; i++)
        {
            m_LightOnColor[i] = m_LightOn[i].gameObject.GetComponent< Image >();
        }
    }

    public IEnumerator TextAnimation(Text text, float start, float end, float duration)
    {
        float t = 0.0f;

        Color StartColor = text.color;
        StartColor.a = 1.0f;
        Color EndColor = text.color;
        EndColor.a = 0.0f;

        // The loop stops once t passes 0.9, so the font never fully reaches the end size; the
        // colour is then set fully transparent.
        while (t < 0.9)
        {
            t += Time.deltaTime / duration;
            text.fontSize = (int)Mathf.Lerp(start, end, t);
            text.color = Color.Lerp(StartColor, EndColor, t);
            yield return new WaitForEndOfFrame();
        }
        text.color = EndColor;

        yield return new WaitForEndOfFrame();

    }

    public IEnumerator StartFlashingLights ()
    {
        if (m_Lights.Length < 1)
            yield break;
        // The head index counts down and wraps from 0 back to the last position.
        int nCounter = m_Lights.Length - 1;
        TurnOnLights(true);

        Color[] col = new Color[m_LightOn.Length];
        for (int i = 0; i < m_LightOnColor.Length; i++)
        {
            col[i] = m_LightOnColor[i].color;
        }

        while (true)
        {
            UpdateColor(ref col);

            if(nCounter <= 0)
                nCounter = m_Lights.Length-1;
            else
                nCounter--;

            MoveLights(nCounter, col);
            yield return new WaitForSeconds(0.05f);
        }
        
	}

    void TurnOnLights(bool bEnable)
    {
        for (int i = 0; i < m_LightOn.Length; i++)
        {
            m_LightOn[i].gameObject.SetActive(bEnable);
        }
    }

    void MoveLights(int nCounter, Color[] color)
    {
        for (int i = 0; i < m_LightOn.Length; i++)
        {
            // Marker i sits i positions after the head and wraps once; with 10 positions, head 8
            // and i 3 gives 11 - 10 = 1.
            int number = nCounter + i;
            if (number >= m_Lights.Length)
                number -= m_Lights.Length;
            m_LightOn[i].transform.position = m_Lights[number].transform.position;
            m_LightOnColor[i].color = color[i];
        }
    }

    void UpdateColor(ref Color[] colors)
    {
        float fLightCount = m_LightOnColor.Length;
        int nStep = 1;
        for (int i = m_LightOnColor.Length-1; i > 0; i--)
        {
            colors[i] = colors[i-1];
            // Alpha rises from the tail forward: with 5 markers, index 4 gets 0.5, index 3 gets
            // 1.0 and index 1 gets 2.0.
            colors[i].a = (fLightCount/10.0f) * nStep;
            nStep++;
        }

        if(m_curState == GAMESTATES.GAME)
            colors [0] = Color.green;
        else if (m_curState == GAMESTATES.OVER)
            colors[0] = Color.yellow;
        else
        {
            // In any state other than GAME or OVER, the head gets a new random colour each step
            // and keeps its previous alpha.
            colors[0].b = UnityEngine.Random.Range(0.0f, 1.0f);
            colors[0].g = UnityEngine.Random.Range(0.0f, 1.0f);
            colors[0].r = UnityEngine.Random.Range(0.0f, 1.0f);
        }
    }
}
