/*
 * Shows the help screen: an index of section buttons and one page at a time. Each page is loaded
 * as a prefab from Resources under Help/ and becomes the scroll view's content. Awake parses the
 * help data, and ConfigureWithParameters may then pick a starting page by section and page id.
 * Start builds the index and opens that page, or the index when none was picked. Next and previous
 * step through pages in the data model's order.
 */
using System;
using System.Linq;
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Handelabra.Bot9.View
{
    public class HelpViewController : ViewController
    {
        public TextAsset HelpDataFile;
        public GameObject IndexPage;
        public HelpIndexButton IndexButtonPrefab;
        public UnityEngine.UI.ScrollRect ScrollView;
        public GameObject PageParent;
        public GameObject NextButton;
        public GameObject PreviousButton;
        public GameObject IndexButton;

        [NonSerialized]
        private HelpDataModel _dataModel;
        [NonSerialized]
        private HelpPage _currentPage;

        private void Awake()
        {
            _dataModel = new HelpDataModel(HelpDataFile.text);
        }

        /// <summary>
        /// Main-menu music is ensured only when Help is the top view controller.
        /// </summary>
        private void Start() {

            if(MenuController.TopViewController == "Help") {
                MusicHelper.EnsureMainMenuMusicIsPlaying(false);
            }

            // build index page
            foreach(HelpSection section in _dataModel.Sections) {
                // Each foreach iteration captures its own section, so each button opens the first
                // page of its own section.
                HelpIndexButton button = Instantiate(IndexButtonPrefab, IndexPage.transform);
                button.gameObject.SetActive(true);
                button.ConfigureWithSection(section, () => {
                    ShowPage(section.Pages.First());
                });
            }

            if(_currentPage != null) {
                ShowPage(_currentPage);
            }
            else {
                ShowIndexPage();
            }
        }

        public override void ConfigureWithParameters(params object[] args)
        {
            // For args ("s1", "p2") it picks page p2 of section s1, and for ("s1") alone it picks
            // s1's first page. Any lookup that fails is logged and leaves _currentPage unchanged.
            // This needs _dataModel, which Awake builds.
            if(args.Length > 0 && args[0] is string && !string.IsNullOrEmpty((string)args[0])) {
                string sectionID = (string)args[0];
                HelpSection section = _dataModel.Sections.FirstOrDefault(s => s.Identifier == sectionID);
                if(section != null) {
                    HelpPage page = section.Pages.FirstOrDefault();
                    string pageID = null;

                    if(args.Length > 1 && args[1] is string && !string.IsNullOrEmpty((string)args[1])) {
                        pageID = (string)args[1];
                        page = section.Pages.FirstOrDefault(p => p.Identifier == pageID);
                    }

                    if(page != null) {
                        _currentPage = page;
                    }
                    else {
                        Debug.LogError("Could not find page " + pageID);
                    }
                }
                else {
                    Debug.LogError("Could not find section " + sectionID);
                }
            }
        }

        public void ShowIndexPage()
        {
            IndexPage.SetActive(true);
            NextButton.SetActive(false);
            PreviousButton.SetActive(false);
            IndexButton.SetActive(false);
        }

        void ShowPage(HelpPage page)
        {
            IndexPage.SetActive(false);
            NextButton.SetActive(true);
            PreviousButton.SetActive(true);
            IndexButton.SetActive(true);

            // Section "a" with page "b" loads the resource "Help/help_a_b".
            string pageResourcePath = "help_" + page.Section.Identifier + "_" + page.Identifier;
            Debug.Log("ShowPage: " + pageResourcePath);

            string helpPageFolder = "Help/";
            GameObject helpPagePrefab = Resources.Load(helpPageFolder + pageResourcePath) as GameObject;
            if(helpPagePrefab != null)
            {
                // The new page is instantiated before the old content is destroyed. If loading
                // fails, the old page stays shown.
                GameObject helpPageInstance = Instantiate(helpPagePrefab, PageParent.transform);
                helpPageInstance.SetActive(true);
                if(ScrollView.content != null)
                {
                    Destroy(ScrollView.content.gameObject);
                }
                ScrollView.content = helpPageInstance.transform as RectTransform;
            }
            else
            {
                Debug.LogError("Could not load help page: " + helpPageFolder + pageResourcePath);
            }

            // Set even when loading failed, so next and previous continue from this page.
            _currentPage = page;
        }

        /// <summary>
        /// Needs a current page; the next and previous buttons are hidden while the index is shown.
        /// </summary>
        public void ShowNextPage()
        {
            HelpPage nextPage = _dataModel.FindNextPage(_currentPage);
            ShowPage(nextPage);
        }

        public void ShowPreviousPage()
        {
            HelpPage previousPage = _dataModel.FindPreviousPage(_currentPage);
            ShowPage(previousPage);
        }
    }
}
