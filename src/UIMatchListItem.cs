/*
 * Fills one list row for a match in the current big level. A call to updateUnlockedState reads the
 * row's lock state, saved stars and match config. It then sets the lock overlay, the labels, the
 * car restriction text, the star icons and the map sprites. The StarCount setter stores the count
 * and shows one star object per earned star, up to three.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMatchListItem : MonoBehaviour
{

    [Header("Index in UIList")]
    public int index;
    public Toggle toggle;
    public Text matchType;
    public Text fieldName;
    public Transform lockImage;
    public Text limitCarInfo;
    public GameObject[] stars;
    public Image[] grayStars;
    public bool unlockedState;
    public Image matchTypeImg;
    public Image minMap;
    private int starCount;

    public void updateUnlockedState(bool unlocked, int unlockStarNum)
    {
        unlockedState = unlocked;
        lockImage.gameObject.SetActive(!unlocked);
        toggle.interactable = unlocked;
        toggle.interactable = true;
        Selected = false;

        if (unlocked)
        {
            fieldName.gameObject.SetActive(true);
            matchType.gameObject.SetActive(true);
        }
        else
        {
            // A locked row shows the number of stars needed to unlock it on the lock overlay's
            // child named "Text".
            lockImage.Find("Text").GetComponent<Text>().text = unlockStarNum.ToString();
            fieldName.gameObject.SetActive(false);
            matchType.gameObject.SetActive(false);
        }

        // Assigning through the property, not the field, also refreshes the star icons.
        StarCount = LocalDB.getSubLevelStar(XGlobal.curBigLv, index);

        XGameConfigs.Match match = XGameConfigs.instance.matchLevels[XGlobal.curBigLv].matches[index];
        // A specific required car wins over a car grade; if neither is set, the restriction text
        // is left as it was.
        if (match.needCarIdx >= 0)
        {
            limitCarInfo.text = LocalizationManager.GetTranslation(LanguageTerm.仅仅.ToString()) + " \"" + XGlobal.instance.getCarNameByIdx(match.needCarIdx) + "\"";
        }
        else if (match.needCarRange != XGameConfigs.CarRange.None)
        {
            string needCarText = null;
            switch (match.needCarRange)
            {
                case XGameConfigs.CarRange.S:
                    needCarText = "S";
                    break;
                case XGameConfigs.CarRange.A:
                    needCarText = "A";
                    break;
                case XGameConfigs.CarRange.B:
                    needCarText = "B";
                    break;
                case XGameConfigs.CarRange.C:
                    needCarText = "C";
                    break;
                case XGameConfigs.CarRange.D:
                    needCarText = "D";
                    break;
            }
            // The grade letter goes into the translated text's {tmp} placeholder, so a template
            // like "only {tmp}" becomes "only A" for grade A.
            limitCarInfo.text = LocalizationManager.GetTranslation(LanguageTerm.仅限该等级车.ToString()).Replace("{tmp}", needCarText);
        }

        if (minMap != null)
        {
            minMap.sprite = XGlobal.instance.getRoadSprite(match.scene, match.roadNameSuffix);
        }
        Image itemMap = transform.GetComponent<Image>();
        if (itemMap != null)
        {
            // If no sprite exists at that Resources path, the row keeps its current image.
            Sprite roadSprite = Resources.Load<Sprite>("RaceFieldTextures/" + XGlobal.instance.getSceneImgByMatch(match.scene, match.roadNameSuffix));
            if (roadSprite != null)
            {
                itemMap.sprite = roadSprite;
            }
        }
    }


    public bool Selected
    {
        set
        {
        }
    }

    public int StarCount
    {
        get
        {
            return starCount;
        }

        // The stars array needs at least three entries; a value of 2 shows the first two and hides
        // the third.
        set
        {
            starCount = value;
            stars[0].SetActive(starCount > 0);
            stars[1].SetActive(starCount > 1);
            stars[2].SetActive(starCount > 2);
        }
    }
}
