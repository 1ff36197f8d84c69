/*
 * Splash sequence. Start reads a logo list from StreamingAssets/Logos/Logos.xml, and NextLogo
 * steps through the loaded sprites, freeing the previous one. Update fades each logo in and out
 * and skips it on a key press when allowed. Once the list is exhausted it moves to the main menu,
 * which happens at once if nothing loaded.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CLogoScene : MonoBehaviour
    {
        public Image mainImage;
        public float timeToHide = 1f;

        private readonly List<Sprite> _sprites = new List<Sprite>();
        private int _currentIndex = -1;
        private readonly List<int> _times = new List<int>();
        private readonly List<bool> _skippables = new List<bool>();
        private readonly Color _fadeColor = new Color(1,1,1,0);

        private float _middleTime;
        private float _currentTime;
        private bool _currentSkippable;

        // Use this for initialization
        void Start ()
        {
            string logoXmlPath = Application.streamingAssetsPath + "/Logos/Logos.xml";
            if (File.Exists(logoXmlPath))
            {
                string xmlDocument;
                using (var streamReader = new StreamReader(logoXmlPath))
                {
                    xmlDocument = streamReader.ReadToEnd();
                }

                var doc = new XmlDocument();
                // A null resolver stops the parser from fetching external resources referenced by
                // the XML.
                doc.XmlResolver = null;
                Debug.Log(xmlDocument);
                doc.LoadXml(xmlDocument);
                if (doc.DocumentElement?.Name == "Logos")
                {
                    foreach (XmlNode node in doc.DocumentElement)
                    {
                        // Attributes are read by position, not by name: a path relative to
                        // StreamingAssets, a display time in milliseconds, and a skippable flag
                        // that is true when the value starts with 't'.
                        if (node.Name != "Logo" || node.Attributes == null || node.Attributes.Count < 3) continue;
                        var path = Application.streamingAssetsPath + "/" + node.Attributes[0].Value;
                        if (File.Exists(path))
                        {
                            // All three lists grow together, so one index addresses a logo's
                            // sprite, time and flag.
                            _sprites.Add(CommonIncludes.LoadNewSprite(path, 100f, false));
                            _times.Add(int.Parse(node.Attributes[1].Value));
                            _skippables.Add(node.Attributes[2].Value[0] == 't');
                        }
                    }
                }
            }

            Debug.Log("End xml read");
            NextLogo();
            // The extra half second lies below the fade-in curve, so the first logo stays
            // transparent for 0.5 s before appearing.
            _currentTime += 0.5f; // Wait a sec
        }

        void NextLogo()
        {
            if (_currentIndex >= 0 && _currentIndex < _sprites.Count)
            {
                Destroy(_sprites[_currentIndex]);
            }
            _currentIndex++;
            if (_currentIndex >= _sprites.Count) return;
            StartLogo(_currentIndex);
        }

        void StartLogo(int index)
        {
            mainImage.color = _fadeColor;
            mainImage.sprite = _sprites[index];
            _currentSkippable = _skippables[index];
            // Display time plus one fade at each end: 2000 ms with timeToHide 1 gives 4 s, with
            // the midpoint at 2 s.
            _currentTime = (float) _times[index] / 1000 + 2 * timeToHide;
            _middleTime = _currentTime / 2;
        }

        void Update()
        {
            if (Input.anyKeyDown && _currentSkippable)
            {
                NextLogo();
            }

            _currentTime -= Time.deltaTime;
            var c = _fadeColor;
            // Before the midpoint, alpha rises as (2*middle - current)/timeToHide, from 0 at 4 s
            // to 1 at 3 s in that example. After it, current/timeToHide falls to 0.
            c.a = (_currentTime > _middleTime ? _middleTime*2 - _currentTime : _currentTime) / timeToHide;
            mainImage.color = c;
            if (_currentTime < 0) NextLogo();
            if (_currentIndex >= _sprites.Count) MoveToNextScene();
        }

        void MoveToNextScene()
        {
            SceneManager.Instance.MoveToScene("MainMenuScene");
        }
    }
}
