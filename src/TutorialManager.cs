/*
 * Steps the player through tutorial panes before play starts. CheckTutorialState calls the
 * callback right away when the tutorial has been reviewed. Otherwise it stores the callback, shows
 * panes[0] and panes[1], and advances. Each click that comes at least delayDismissBySeconds after
 * a page appeared hides the previous page and shows the next one. After the last page, the stored
 * callback runs and the tutorial is marked reviewed. IsAnyPaneShowing reads indices 1 to 3, so
 * panes needs at least four entries.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using PrinoDex.Panes;
using System;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public UIPane[] panes;

    private Action playAction;

    private static TutorialManager instance = null;
    public static TutorialManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TutorialManager>();
            }
            return instance;
        }
    }

    private bool tutorialActive;
    private float tutorialTimer;
    private float delayDismissBySeconds = 1f;
    /// <summary>
    /// This is false while no tutorial page is showing, whatever the timer says.
    /// </summary>
    public bool SufficientTimeHasPassed
    {
        get
        {
            if (!IsAnyPaneShowing()) return false;
            return tutorialTimer >= delayDismissBySeconds;
        }
    }

    /// <summary>
    /// The index of the next pane to show. panes[0] stays up for the whole tutorial, so counting
    /// starts at 1.
    /// </summary>
    private int activePane = 1;

    /// <summary>
    /// Makes the next CheckTutorialState run the tutorial again from the first page.
    /// </summary>
    public void ResetToDefault()
    {
        activePane = 1;
        PlayerInfo.TutorialReviewed = false;
    }

    public void CheckTutorialState(Action callBack)
    {
        CircleManager.Instance.ResetPivotPosition();

        tutorialActive = !PlayerInfo.TutorialReviewed;

        if (tutorialActive)
        {
            playAction = callBack;
            panes[0].ShowFast();
            panes[1].Show();
            // With activePane at 1, this shows panes[1] again and moves the index to 2, so the
            // first click hides panes[1] and shows panes[2].
            SetNextPane();
        }
        else
        {
            callBack();
        }
    }
    private void SetNextPane()
    {
        // With four panes, clicks show panes[2] and then panes[3]. The next click finds activePane
        // equal to 4 and ends the tutorial.
        if (activePane < panes.Length)
        {
            if (activePane >= 2)
            {
                panes[activePane - 1].Hide();
            }

            var paneToShow = panes[activePane++];
            paneToShow.Show();
            tutorialTimer = 0f;
        }
        else
        {
            panes[0].Hide();
            panes[panes.Length - 1].Hide();
            playAction();
            tutorialActive = false;
            PlayerInfo.TutorialReviewed = true;
        }
    }
    private void Update()
    {
        if (!tutorialActive) return;

        // Counts the time since the page was shown; SetNextPane sets it back to 0.
        tutorialTimer += Time.deltaTime * 1f;

        if (Input.GetMouseButtonDown(0) && IsAnyPaneShowing() && SufficientTimeHasPassed)
        {
            SetNextPane();
        }
    }

    private bool IsAnyPaneShowing()
    {
        return panes[1].IsShowing || panes[2].IsShowing || panes[3].IsShowing;
    }
}
