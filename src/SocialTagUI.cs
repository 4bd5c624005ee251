/*
 * On Start, subscribes to SocialManager's authentication events. A failure hides the social tag
 * pane. A success sets the logo to googlePlayLogo, greets the user by UserName and shows the pane.
 */
using PrinoDex.Panes;
using UnityEngine;
using UnityEngine.UI;

public class SocialTagUI : MonoBehaviour
{
    public Sprite googlePlayLogo;
    public Sprite gameCenterLogo;

    public UIPane socialTagPane;
    public Image logoImage;
    public Text welcomeText;

    // Use this for initialization
    void Start()
    {
        SocialManager.Instance.OnSuccessfulAuthentication.AddListener(OnSuccessfulAuthentication);
        SocialManager.Instance.OnFailedAuthentication.AddListener(OnFailedAuthentication);
    }

    private void OnFailedAuthentication()
    {
        socialTagPane.Hide();
    }

    private void OnSuccessfulAuthentication()
    {
        logoImage.sprite = googlePlayLogo;
        welcomeText.text = "Welcome, " + SocialManager.Instance.UserName;
        socialTagPane.Show();
    }
}
