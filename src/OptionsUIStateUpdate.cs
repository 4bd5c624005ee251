/*
 * Shows the saved player settings on the options screen. For each toggle pair it shows either the
 * on or the off button, according to the matching PlayerInfo value.
 */
using UnityEngine;

public class OptionsUIStateUpdate : MonoBehaviour
{
    [System.Serializable]
    public class ToggleButtons
    {
        public GameObject onButton;
        public GameObject offButton;

        /// <summary>
        /// Either button may be left unassigned; a null one is skipped.
        /// </summary>
        public void SetState(bool state)
        {
            if(onButton != null)
                onButton.SetActive(state);

            if (offButton != null)
                offButton.SetActive(!state);
        }
    }

    public ToggleButtons muteButtons;
    public ToggleButtons vibrateButtons;
    public ToggleButtons sfxButtons;
    public ToggleButtons ctrlTypeButtons;
    public ToggleButtons ctrlInvButtons;


    public void UpdateState()
    {
        muteButtons.SetState(PlayerInfo.MusicEnabled);
        sfxButtons.SetState(PlayerInfo.SfxEnabled);
        vibrateButtons.SetState(PlayerInfo.VibrationEnabled);
        ctrlInvButtons.SetState(PlayerInfo.InvertControls);

        // The control-type pair shows its on button only for the Default touch style; any other
        // style shows the off button.
        ctrlTypeButtons.SetState(PlayerInfo.TouchStyle == ControlManager.TouchControlStyle.Default);
    }
}
