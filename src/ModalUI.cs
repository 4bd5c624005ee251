/*
 * Shows modal dialogs one at a time in a single UI pane. Show fills the pane at once if nothing is
 * showing, and otherwise queues the request. Hide shows the next queued modal, or hides the pane
 * when the queue is empty. Instance returns the object set in Awake, or searches the scene if none
 * is set yet. Each modal sets the title, description and exit button, then rebuilds the button row
 * from prefab copies wired to the caller's actions.
 */
using System.Collections;
using System.Collections.Generic;
using PrinoDex.Panes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalUI : MonoBehaviour
{
    private static ModalUI instance = null;
    public static ModalUI Instance
    {
        get
        {
            if(instance == null)
                instance = FindObjectOfType<ModalUI>();
            
            return instance;
        }
    }

    public ModalButtonElement buttonPrefab;

    public UIPane uiPane;
    public GameObject exitButton;
    public Text titleTxt;
    public Text descriptionTxt;
    public Transform buttonContainer;

    private bool isShowing = false;
    /// <summary>
    /// Requests that arrive while a modal is showing, displayed in first-in first-out order as each
    /// one is hidden.
    /// </summary>
    private Queue<ModalInstance> modalInstances = new Queue<ModalInstance>();

    void Awake()
    {
        instance = this;
    }

    public class ModalInstance
    {
        public string title = "Untitled";
        public string description = "N/A";
        public bool hasExitBtn;
        public ModalButton[] buttons;

        public ModalInstance(string title, string description, bool hasExitBtn, ModalButton[] buttons)
        {
            this.title = title;
            this.description = description;
            this.hasExitBtn = hasExitBtn;
            this.buttons = buttons;
        }
    }

    public class ModalButton
    {
        public string label;
        public UnityAction action;

        public ModalButton(string label, UnityAction action)
        {
            this.label = label;
            this.action = action;
        }
    }

    /// <summary>
    /// buttons may be empty or null; in either case the button row is hidden.
    /// </summary>
    public void Show(string title, string description, bool hasExitBtn, params ModalButton[] buttons)
    {
        ModalInstance modal = new ModalInstance(title, description, hasExitBtn, buttons);

        if(isShowing == true)
        {   
            modalInstances.Enqueue(modal);
        }
        else
        {
            ShowModalInstance(modal);
        }
    }

    public void Hide()
    {
        // When more modals are waiting, Hide does not close the pane but switches straight to the
        // next one.
        if(modalInstances.Count > 0)
        {
            ShowModalInstance(modalInstances.Dequeue());
        }
        else
        {
            uiPane.Hide();
            isShowing = false;
        }
    }

    private void ShowModalInstance(ModalInstance modalInstance)
    {
        uiPane.HideFast();

        exitButton.SetActive(modalInstance.hasExitBtn);
        titleTxt.text = modalInstance.title;
        descriptionTxt.text = modalInstance.description;

        if(modalInstance.buttons == null || modalInstance.buttons.Length == 0)
        {
            buttonContainer.gameObject.SetActive(false);
        }
        else
        {
            // Clears the previous modal's buttons. This only happens when the new modal has
            // buttons of its own; a modal without buttons just hides the container.
            for (int i = 0; i < buttonContainer.childCount; i++)
            {
                Destroy(buttonContainer.GetChild(i).gameObject);
            }

            for (int i = 0; i < modalInstance.buttons.Length; i++)
            {
                ModalButtonElement elem = Instantiate(buttonPrefab);
                elem.label.text = modalInstance.buttons[i].label;

                elem.button.onClick.RemoveAllListeners();
                elem.button.onClick.AddListener(modalInstance.buttons[i].action);

                elem.transform.SetParent(buttonContainer);
                // Scale is reset after reparenting because SetParent keeps world scale by default.
                elem.transform.localScale = Vector3.one;
            }

            buttonContainer.gameObject.SetActive(true);
        }

        uiPane.Show();
        isShowing = true;
    }
}
