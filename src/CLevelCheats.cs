/*
 * Debug hotkeys for a level. The component is kept only when gameplay cheats are on or the current
 * level number is 0. Digit keys grant resources, C wipes and saves the profile, keypad Enter
 * completes the level, 0 resets the cameras, and keypad plus and minus double or halve
 * Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CLevelCheats : MonoBehaviour
    {

        public Sprite[] cheatsResources;
        ResourceList addCheatRes;

        void Start()
        {
            if (!(GameController.IsGamePlayCheats || (GameController.CurrentLevelNumber == 0)))
            {

                // Destroy is deferred to the end of the frame, so the rest of Start still runs.
                Destroy(this);
            }

            addCheatRes = new ResourceList();
        }

        void Update()
        {
            for (int i = 0; i < cheatsResources.Length; i++)
            {
                Sprite addRes = cheatsResources[i];

                // Digit key i+1 maps to sprite i, so Alpha1 is index 0, and each press adds 50 of
                // that resource.
                if (Input.GetKeyUp((KeyCode)((int)KeyCode.Alpha1 + i)))
                {
                    addCheatRes.AddResource(addRes, 50);
                }
            }

            if (!addCheatRes.IsEmpty())
            {
                CLevelController.Instance.AddResource(addCheatRes);
                // The list lives across frames, and RemovePositiveValues is applied to it right
                // after the hand-off.
                addCheatRes.RemovePositiveValues();
            }


            if (Input.GetKeyUp(KeyCode.C))
            {
                ProfileManager.DeleteAllProperty();
                ProfileManager.SaveProfile();
            }
            if (Input.GetKeyUp(KeyCode.KeypadEnter))
            {
                CLevelController.Instance.SetLevelComplete();
            }

            if (Input.GetKeyUp(KeyCode.Alpha0))
            {
                Camera.SetupCurrent(GameObject.Find("Main Camera").GetComponent<Camera>());
                GameObject.Find("BG Camera").GetComponent<Camera>().enabled = false;
                GameObject.Find("BG Camera").GetComponent<Camera>().enabled = true;
            }

            if (Input.GetKeyUp(KeyCode.KeypadPlus))
            {
                Time.timeScale *= 2f;
            }

            if (Input.GetKeyUp(KeyCode.KeypadMinus))
            {
                Time.timeScale /= 2f;
            }
        }

    }
}
