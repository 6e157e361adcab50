/*
 * Drives a screenshot button that slides out and back on its own. On each enable it waits 5 s,
 * slides from its layout position to x = -195 over 0.3 s, stays 5 s, then slides back. A click
 * logs the tap, invokes OnButtonClicked if set, sets GameManager.ScreenshotTaken and snaps the
 * button to its start position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class TakeScreenshotButton : MonoBehaviour
{
    private Button m_Button;
    private RectTransform m_ButtonRect;
    public System.Action OnButtonClicked;
    private Vector2 m_StartPos;
    private Vector2 m_EndPos;
    private bool m_IsOpened;

    Vector2 widthStart = new Vector2(580, 128);    
    Vector2 widthEnd = new Vector2(390, 128);  
    WaitForSeconds m_wf1s = new WaitForSeconds(1);
    WaitForEndOfFrame m_wfef = new WaitForEndOfFrame();
    WaitForSeconds m_wf5s = new WaitForSeconds(5f);
    

    void Awake()
    {
        m_Button = GetComponent<Button>();
        m_ButtonRect = GetComponent<RectTransform>();
        // The start position is captured once from the scene layout, and every later move returns
        // to it.
        m_StartPos = m_ButtonRect.anchoredPosition;
        m_EndPos = new Vector2(-195,m_StartPos.y);
        m_Button.onClick.AddListener(() => {
            AnalyticManager.SendEvent("UI_Button_GameScreen_Screenshot");
            AnalyticManager.LogUI_ButtonEvent("GameScreen","Screenshot");
            if (OnButtonClicked != null)
            {
                OnButtonClicked();
            }
            GameManager.Instance.ScreenshotTaken = true;
            m_ButtonRect.anchoredPosition = m_StartPos;
        });
    }

    void OnEnable()
    {
        m_ButtonRect.anchoredPosition = m_StartPos;
        // Awake runs before OnEnable, so m_StartPos and m_EndPos are already set when the slide
        // begins.
        StartCoroutine(WaitForButtonMove(m_StartPos, m_EndPos, 0.3f));
    }

    IEnumerator WaitForButtonMove(Vector2 start, Vector2 end, float seconds)
    {
        yield return m_wf5s;
        m_IsOpened = true;
        yield return StartCoroutine(MoveOverSeconds(start, end, seconds));
        yield return m_wf5s;
        m_IsOpened = false;
        yield return StartCoroutine(MoveOverSeconds(end, start, seconds));
    }

    IEnumerator MoveOverSeconds(Vector2 start, Vector2 end, float seconds)
    {
        float elapsedTime = 0;
        // Moves once per frame. The final assignment lands exactly on end even when the last
        // frame's fraction stopped short of 1.
        while (elapsedTime <= seconds)
        {
            m_ButtonRect.anchoredPosition = Vector2.Lerp(start, end, (elapsedTime / seconds));
            elapsedTime += Time.deltaTime;
            yield return m_wfef;
        }
        m_ButtonRect.anchoredPosition = end;
    }
}
