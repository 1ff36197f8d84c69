/*
 * Builds the level map from profile medals. Levels live in three number ranges: standard from 1,
 * extra from 101 and collection from 1001. InstantiateButtons sets each button's state, sprite,
 * medal icons and road from the saved medal and from whether its prerequisite levels are done. It
 * records the first newly unlocked level per range in lastLevels, which Start uses to scroll the
 * map and PlayLastLevel uses to start a level. Start also unlocks cartoon buttons, updates star
 * and beer achievements by their increase, and shows or hides collection hints.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace game
{
    public class CMapScene : MonoBehaviour
    {
        public int debug_levels_count = 13;
        public int extra_levels_count = 18;
        public int collections_levels_count = 15;
        public Sprite[] extraSprites = new Sprite[5];
        public Sprite[] starSprites = new Sprite[5];

        public AudioClip bonusLevelMove;

        /// <summary>
        /// Prerequisite per level, indexed by level number modulo 100. An entry equal to its own
        /// level marks an entry level, such as 1 at index 1.
        /// </summary>
        public int[] standartLevelActivators = {
        0, 1, 1, 2, 3, 4, 5, 6, 7, 8, 9,
        10, 11, 12, 13, 14, 15, 16, 17, 18, 19,
        20, 21, 22, 23, 24, 25, 26, 27, 28, 29,
        30, 31, 32, 33, 34, 35, 36, 37, 38, 39,
        40, 41, 42, 43, 44
    };

        public int[] extraLevelActivators = {
        0, 101, 101, 102, 103, 104, 105, 106, 107, 108, 109,
        110, 111, 112, 113, 114
    };

        public int[] collectionsLevelActivators = {
        0, 1001, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009,
        1010, 1011, 1012, 1013, 1014
    };

        public MapBubble bubble;

        RectTransform Move;
        private int[] lastLevels;

        void Awake()
        {
            // Defaults to the last level of each range. InstantiateButtons replaces an entry with
            // the first unlocked, unplayed level it finds.
            lastLevels = new int[3] { debug_levels_count, 100 + extra_levels_count, 1000 + collections_levels_count };
            Move = GameObject.Find("Move").GetComponent<RectTransform>();
        }

        void SetCartoons()
        {
            if (GameController.IsMapCheats) return;
            // Button prefix+i unlocks when the level in cartoonToLevel[i] has a medal, so
            // cartoon_2 unlocks after level 10. Index 0 is a placeholder.
            SetCartoonsButton("cartoon_", new int[] { -1, 0, 10, 20, 30, 40, 50 });
            SetCartoonsButton("CE_cartoon_", new int[] { -1, 0, 1005, 1015 });
        }

        private static void SetCartoonsButton(string cartoonName, int[] cartoonToLevel)
        {
            // cartoonToLevel[i] - номер последнего в пачке
            for (int i = 1; i < cartoonToLevel.Length; i++)
            {
                int status = ProfileManager.GetProperty(string.Format("level{0}_medal", cartoonToLevel[i]));
                var cartoon = GameObject.Find(cartoonName + i);
                if (cartoon)
                    cartoon.GetComponent<Button>().interactable = status > 0;
            }
        }

        void Start()
        {
            bool isCheats = GameController.IsMapCheats;
            bool isCollection = GameController.IsCollectorMode;

            var ExtraLevels = Move.Find("ExtraLevels");
            var StandartLevels = Move.Find("StandartLevels");
            var ColectionsLevels = transform.Find("CE").Find("ColectionsLevels");
            // CE is briefly activated because GameObject.Find only returns active objects.
            transform.Find("CE").gameObject.SetActive(true);
            SetCartoons();
            transform.Find("CE").gameObject.SetActive(false);
            InstantiateButtons(StandartLevels, debug_levels_count, 0, isCheats, starSprites);
            int starsCount = 0;
            for (int i = 1; i <= debug_levels_count; i++)
            {
                // Only standard levels with three medals count as stars.
                if (ProfileManager.GetProperty("level" + i + "_medal") == 3)
                {
                    starsCount += 1;
                }
            }
            ChangeAchivment("ach_stars", starsCount);

            InstantiateButtons(ColectionsLevels, collections_levels_count, 1000, isCheats, starSprites);
            InstantiateButtons(ExtraLevels, extra_levels_count, 100, isCheats, extraSprites);

            int beerCount = 0;
            for (int i = 1; i <= extra_levels_count; i++)
            {
                if (ProfileManager.GetProperty("level" + (100 + i) + "_medal") > 0)
                {
                    beerCount += 1;
                }
            }
            // Only the increase since the stored count is reported, as in ChangeAchivment.
            int diff = beerCount - ProfileManager.GetProperty("ach_beer");
            if (diff > 0)
            {
                CInGameAwards.Instance.AddProgress("ach_beer", diff);
                ProfileManager.SetProperty("ach_beer", beerCount);
            }

            Move.position = Vector3.zero;

            // Shifting Move by the negative world position of the target level button brings that
            // button to the origin.
            Vector3 newPos = GameObject.Find(string.Format("level_{0}", lastLevels[0])).transform.position;
            newPos.z = 0;
            Move.position = -newPos;

            var scrollRect = Move.parent.parent.GetComponent<ScrollRect>();
            Vector2 normalizedPosition = scrollRect.normalizedPosition;
            // Clamps the scroll position back into 0..1 on both axes after the jump.
            normalizedPosition = Vector2.Min(Vector2.Max(normalizedPosition, Vector2.zero), Vector2.one);
            scrollRect.normalizedPosition = normalizedPosition;

            // The collection hint shows only in collector mode, once the last standard level has a
            // medal and level 1001 has none. Otherwise the bubble is hidden.
            if (ProfileManager.GetProperty("level" + debug_levels_count + "_medal") > 0
                && ProfileManager.GetProperty("level1001_medal") <= 0
                && isCollection)
            {
                if (GameObject.Find("collection_mark"))
                {
                    GameObject.Find("collection_mark").GetComponent<Image>().enabled = true;
                }
            }
            else
            {
                var beatle = GameObject.Find("collection_bubble");
                if(beatle != null)
                {
                    beatle.SetActive(false);
                }
            }

            if (isCollection && GameController.CurrentLevelNumber > 1000)
            {
                // Returning from a collection level reopens the collection panel through its
                // button.
                GameObject.Find("ce_button").GetComponent<Button>().onClick.Invoke();
            }

            ProfileManager.SaveProfile();
        }

        private void ChangeAchivment(string achName, int count)
        {
            int diff = count - ProfileManager.GetProperty(achName);
            if (diff > 0)
            {
                CInGameAwards.Instance.AddProgress(achName, diff);
                ProfileManager.SetProperty(achName, count);
            }
        }

        int InstantiateButtons(Transform LevelsHolder, int level_count, int shift, bool isCheats, Sprite[] sprites)
        {
            int stars = 0;
            int newLastLevel = 0;

            Transform pointer = LevelsHolder.Find("pointer");
            Transform road = LevelsHolder.Find("road");


            // Level numbers run from shift+1 to shift+level_count, and missing objects or buttons
            // are skipped.
            for (int i = shift + 1; i <= level_count + shift; i++)
            {
                Transform child_tr = LevelsHolder.Find("level_" + i);
                if (!child_tr) continue;
                Button child = child_tr.GetComponent<Button>();
                if (!child) continue;
                int medals = ProfileManager.GetProperty("level" + i + "_medal");
                if (medals > 0)
                {
                    stars += 1;
                }
                // -1 marks a level as unlocked but unplayed. The pointer ends on the last such
                // level, while newLastLevel keeps the first.
                if (medals == 0 && AllPreviousDone(i))
                {
                    medals = -1; // открыть новый уровень
                    if (newLastLevel <= 0) newLastLevel = i;
                    if (pointer)
                        pointer.transform.position = child.transform.position;
                }
                Transform owlTransform = child_tr.Find("OwlOnLVL");
                Transform owl = owlTransform ? owlTransform.GetChild(0) : owlTransform;
                if (owl)
                    owl.GetComponent<Image>().enabled = ProfileManager.GetProperty(string.Format("Owl ({0})", i)) != 0;
                // Locked levels (0) are clickable only with map cheats.
                child.interactable = isCheats || medals != 0;
                Debug.Log(i);
                var road_ob = road.Find(string.Format("Road ({0})", i));
                Debug.Log(road_ob);
                if (road_ob)
                {
                    // A road segment shows only once its level has a medal.
                    road_ob.gameObject.SetActive(medals > 0);
                }

                for (int k = 0, n = Mathf.Min(3, child.transform.childCount); k < n; k++)
                {
                    // Up to the first three children are medal icons, shown while k is below the
                    // medal count, so none show for -1 or 0.
                    child.transform.GetChild(k).gameObject.SetActive(k < medals);
                }
                // The sprite index is medals+1: 0 for unlocked, 1 for locked, and 2 to 4 for one
                // to three medals, so each array needs five sprites.
                child.GetComponent<Image>().sprite = sprites[medals + 1];
                child.GetComponent<Image>().SetNativeSize();
                var rt = child.GetComponent<RectTransform>();
                var locPos = rt.localPosition;
                var pivot = sprites[medals + 1].pivot;
                // RectTransform.pivot takes fractions, so the sprite's pixel pivot is divided by
                // its size: (50, 20) on 100x80 becomes (0.5, 0.25). localPosition is written back
                // after the pivot change.
                pivot.x /= sprites[medals + 1].rect.width;
                pivot.y /= sprites[medals + 1].rect.height;
                rt.pivot = pivot;
                rt.localPosition = locPos;
            }

            if (newLastLevel <= 0) return stars;
            // The range index comes from the level number: 5 gives 0, 105 gives 1, and 1003 gives
            // 10, which is capped to 2.
            int index = newLastLevel / 100;
            if (index > 2) index = 2;
            lastLevels[index] = newLastLevel;

            return stars;
        }

        private bool AllPreviousDone(int i)
        {
            int prev = GetPreviousIndex(i);
            // Entry levels are their own prerequisite and are always open.
            if (prev == i) return true;

            while (prev > 0)
            {
                // prev may pack several levels in base 10000, checked four digits at a time. With
                // the shown tables each entry holds one level: level 3 checks level2_medal, then
                // 2/10000 ends the loop.
                if (ProfileManager.GetProperty("level" + (prev % 10000) + "_medal") <= 0)
                    return false;
                prev /= 10000;
            }

            return true;
        }

        private int GetPreviousIndex(int i)
        {
            // The hundreds select the table: 0 for standard, 1 for extra, anything higher for
            // collection. So 1003 reads collectionsLevelActivators[3], which is 1002.
            int element = i / 100;
            i %= 100;
            if (element <= 0)
                return standartLevelActivators[i];
            if (element <= 1)
                return extraLevelActivators[i];
            return collectionsLevelActivators[i];
        }

        public void MoveToGame(Button _button)
        {
            SoundManager.StartButtonSound(bonusLevelMove);
            // The button's object name is the scene to load.
            SceneManager.Instance.MoveToScene(_button.gameObject.name);
        }

        public void SetAfterCartooneScene(string sceneName)
        {
            ProfileManager.SetString("AfterCartooneScene", sceneName);
        }

        public void MoveToCartoon(Button _button)
        {
            SoundManager.StartButtonSound(bonusLevelMove);
            SceneManager.Instance.MoveToScene(_button.name);
        }

        public void MoveBackToMenu()
        {
            SceneManager.Instance.MoveToScene("MainMenuScene");
        }

        public void ReloadMap()
        {
            SceneManager.Instance.MoveToSceneFast("MapScene", 0f);
        }

        public void ShowBubble(Button _button)
        {
            // Gets the level name from the number after the last underscore, so level_12 uses 12.
            ShowBubble(_button, (nl, nr) => TextReplaceController.GetLevelName(int.Parse(nr)));
        }

        public void ShowNamedBubble(Button _button)
        {
            // Passes the name's prefix and suffix to GetTextWithParameter.
            ShowBubble(_button, TextReplaceController.GetTextWithParameter<string>);
        }

        private void ShowBubble(Button _button, Func<string, string, string> getText)
        {
            // No bubble appears for locked buttons or while the left mouse button is held.
            if (!_button.interactable || Input.GetMouseButton(0))
                return;

            string[] names = SplitName(_button.name);

            string text = getText(names[0], names[1]);
            bubble.Show(_button.transform.position, text);
        }

        private string[] SplitName(string name)
        {
            string[] result = new string[2];
            // Splits at the last underscore. The name must contain one, because Remove(-1) throws.
            int index = name.LastIndexOf('_');
            result[0] = name.Remove(index);
            result[1] = name.Substring(index + 1);
            return result;
        }

        public void HideGoldStarBubble()
        {
            GameObject.Find("gold_star_buble").SetActive(false);
        }

        public void PlayLastLevel()
        {
            int level = lastLevels[0];

            // если включен режим коллекции и можно перейти в карту коллекции, то переходим в неё

            if (GameController.IsCollectorMode && ProfileManager.GetProperty("level" + debug_levels_count + "_medal") > 0)
            {
                // Collector mode jumps to the first unlocked collection level once the last
                // standard level has a medal, activating CE so Find can reach its button.
                level = lastLevels[2];
                transform.Find("CE").gameObject.SetActive(true);
            }

            // иначе идём в основную карту

            GameObject.Find("level_" + level).GetComponent<Button>().onClick.Invoke();
        }

        public void Quit()
        {
            Application.Quit();
        }

        public void HideBubble()
        {
            if (bubble)
                bubble.Hide();
        }
    }
}
