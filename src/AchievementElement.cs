/*
 * Fills one achievement row in the UI. SetParams writes the title, description text, points and
 * lock overlay at once, and starts a coroutine that checks every frame until the description's
 * image is present, then builds a sprite from it. The running coroutine is kept in imageRoutine so
 * that OnDisable can stop it if the row is hidden before the image arrives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class AchievementElement : MonoBehaviour
{
    public Image badgeImage;
    public Text titleText;
    public Text descriptionText;
    public Text pointText;
    public GameObject lockedOverlay;

    private Coroutine imageRoutine;

    private void OnDisable()
    {
        if (imageRoutine != null)
        {
            StopCoroutine(imageRoutine);
        }

        imageRoutine = null;
    }

    public void SetParams(IAchievement achieve, IAchievementDescription description)
    {
        if (badgeImage != null)
        {
            imageRoutine = StartCoroutine(LoadImage(description));
        }

        if (titleText != null)
        {
            titleText.text = description.title;
        }

        if (description != null)
        {
            // Hidden achievements show a fixed text; otherwise completed chooses between the
            // achieved and unachieved wording.
            descriptionText.text = description.hidden ? "Details Hidden" : achieve.completed ? description.achievedDescription : description.unachievedDescription;
        }

        if (pointText != null)
        {
            // The "n0" format adds group separators and no decimals; for example, 1500 becomes
            // "1,500" in an English culture.
            pointText.text = description.points.ToString("n0");
        }

        SetLocked(!achieve.completed);
    }

    public void SetLocked(bool isLocked)
    {
        lockedOverlay.SetActive(isLocked);
    }

    private IEnumerator LoadImage(IAchievementDescription description)
    {
        // Yielding 0 resumes on the next frame, so this polls once per frame until the platform
        // has filled in the image.
        while (description.image == null)
        {
            yield return 0;
        }

        // The rect covers the whole texture, and the zero pivot puts the sprite's origin at its
        // bottom-left corner.
        badgeImage.sprite = Sprite.Create(description.image, new Rect(0, 0, description.image.width, description.image.height), Vector2.zero);

        badgeImage.color = Color.white;

        imageRoutine = null;
    }
}
