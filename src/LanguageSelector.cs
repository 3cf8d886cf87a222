/*
 * Applies the current language to whichever of an Image, a SpriteRenderer and a Text are assigned,
 * using Language.LANGUAGE_TYPE as the index into its per-language arrays. Start applies it once,
 * so UpdateLanguage must be called again after the language changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelector : MonoBehaviour
{
    public Image TargetImage;
    public SpriteRenderer TargetSpriteRen;
    public Text TargetText;

    public Sprite[] LanguageImages;
    public string[] LanguageResNames;
    public string[] LanguageStrings;
    
    // Use this for initialization
	void Start () {

        UpdateLanguage();
	}

    public void UpdateLanguage()
    {
        if (TargetImage != null)
        {
            // A non-empty resource name for the language takes precedence and is loaded through
            // ResManager; if that load returns null, the current sprite stays. Only a missing or
            // empty name falls back to LanguageImages.
            if (Language.LANGUAGE_TYPE < LanguageResNames.Length && LanguageResNames[Language.LANGUAGE_TYPE].Length > 0)
            {
                ResManager.LoadSpriteItem item = ResManager.shared().LoadSprite(LanguageResNames[Language.LANGUAGE_TYPE]);
                if (item != null)
                {
                    TargetImage.sprite = item.sprite;
                }
            }
            else if (Language.LANGUAGE_TYPE < LanguageImages.Length)
            {
                TargetImage.sprite = LanguageImages[Language.LANGUAGE_TYPE];
            }
        }

        if (TargetSpriteRen != null)
        {
            if (Language.LANGUAGE_TYPE < LanguageResNames.Length && LanguageResNames[Language.LANGUAGE_TYPE].Length > 0)
            {
                ResManager.LoadSpriteItem item = ResManager.shared().LoadSprite(LanguageResNames[Language.LANGUAGE_TYPE]);
                if (item != null)
                {
                    TargetSpriteRen.sprite = item.sprite;
                }
            }
            else if (Language.LANGUAGE_TYPE < LanguageImages.Length)
            {
                TargetSpriteRen.sprite = LanguageImages[Language.LANGUAGE_TYPE];
            }
        }

        if (TargetText != null)
        {
            // A language index beyond the array leaves the existing text unchanged.
            if (Language.LANGUAGE_TYPE < LanguageStrings.Length)
            {
                TargetText.text = LanguageStrings[Language.LANGUAGE_TYPE];
            }
        }
    }
}
