/*
 * Steps through tutorial pages, which are the CanvasGroup children of panel, when TutorialManager
 * raises OnShowTutorial. Each page fades in, waits for a click on this object, then fades out and
 * is removed. When no pages remain, TutorialManager is told the tutorial has finished. The click
 * listener is removed at the start of each step and added back only after the next page fades in,
 * so taps during a fade are ignored.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class TutorialUI : MonoBehaviour
{
    [SerializeField] private Transform panel;
    [SerializeField] private float fadeTime = .5f;

    private Stack<CanvasGroup> panels = new Stack<CanvasGroup>();
    private TutorialManager tutorialManager;
    private Sequence animSequence;

    private void Awake()
    {
        // Pages are pushed in child order, so the last child is shown first.
        foreach(Transform t in panel)
        {
            if(t.TryGetComponent<CanvasGroup>(out var cg)){
                panels.Push(cg);
                cg.gameObject.SetActive(false);
            }
        }

        panel.gameObject.SetActive(false);

        // An EventTrigger is guaranteed here so the add and remove helpers always find one.
        if(gameObject.GetComponent<EventTrigger>() == null)
        {
            gameObject.AddComponent<EventTrigger>();
        }

    }


    private void OnEnable()
    {
        tutorialManager = TutorialManager.Instance;

        tutorialManager.OnShowTutorial += onShowTutorial;
    }

    private void OnDisable()
    {
        if (tutorialManager != null)
        {
            tutorialManager.OnShowTutorial -= onShowTutorial; 
        }
    }

    private void onClick()
    {
        nextTutorial();
    }

    private void onShowTutorial()
    {

        // Once every page has been consumed, a repeated show just reports completion.
        if(panels.Count > 0)
        {
            panel.gameObject.SetActive(true);
            nextTutorial();
        }
        else
        {
            onTutorialFinsihed();
        }
    }

    private void onTutorialFinsihed()
    {
        TutorialManager.Instance.tutorialFinished();

        if (panel.gameObject.activeSelf)
        {
            panel.gameObject.SetActive(false);
        }
    }

    private void addEventTrigger()
    {
        EventTrigger trigger = gameObject.GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener((eventData) => { onClick(); });
        trigger.triggers.Add(entry);
    }

    private void removeEventTrigger()
    {
        EventTrigger trigger = gameObject.GetComponent<EventTrigger>();
        if(trigger != null)
        {
            // Removes every PointerClick entry, so listeners added by earlier steps never pile up.
            trigger.triggers.RemoveAll(t => t.eventID == EventTriggerType.PointerClick);
        }
    }

    private void nextTutorial()
    {
        removeEventTrigger();

        animSequence.Kill();
        animSequence = DOTween.Sequence();

        CanvasGroup currentTutorial = panels.Peek();

        // The top page is still hidden only on the first step, so it is shown without a fade-out.
        if (currentTutorial.gameObject.activeSelf)
        {
            animSequence.Append(currentTutorial.DOFade(0, fadeTime));
            // Pop runs after the fade so the next Peek sees the following page.
            animSequence.AppendCallback(popCurrentTutorial);
            animSequence.AppendCallback(showNextTutorial);
            animSequence.Play();
        }
        else
        {
            showNextTutorial();
        }


    }

    private void popCurrentTutorial()
    {
        panels.Pop().gameObject.SetActive(false);
    }

    private void showNextTutorial()
    {

        // An empty stack ends the tutorial instead of peeking, which would throw.
        if(panels.Count == 0)
        {
            onTutorialFinsihed();
            return;
        }

        animSequence.Kill();
        animSequence = DOTween.Sequence();

        CanvasGroup nextTutorial = panels.Peek();
        nextTutorial.gameObject.SetActive(true);

        animSequence.Append(nextTutorial.DOFade(1, fadeTime));
        animSequence.AppendCallback(addEventTrigger);
        animSequence.Play();

    }
}
