// The options menu of the mainmenu scene as the editor set it up: the tab bar over the general, graphics, audio, about and developer pages, a selector or slider for each setting, and the about page's links with its data-management page.
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class Scenes
    {
        static void MakeOptions(MenuStateController menus)
        {
            var options = Menu<OptionsController>(menus, "options");

            // One labelled tab a page, in the pages' order (SelectTab); the developer tab is developOption.
            string[] terms = { "GENERAL", "GRAPHICS", "AUDIO", "ABOUT", "DEVELOP" };
            UnityAction[] pages = { options.OnGeneralButton, options.OnGraphicsButton, options.OnAudioButton, options.OnAboutButton, options.OnDevelopButton };
            for (int i = 0; i < terms.Length; i++)
            {
                var tab = i == 3 ? options.TabButtonAbout : i == 4 ? options.developOption : new GameObject(char.ToUpper(terms[i][0]) + terms[i].Substring(1).ToLower() + "Tab");
                tab.transform.SetParent(options.topBar, false);
                tab.AddComponent<TextMeshProUGUI>();
                tab.AddComponent<Localize>().Term = terms[i];
                tab.AddComponent<ButtonHelper>();
                tab.AddComponent<Button>().onClick.AddListener(pages[i]);
            }
            AddButton(options.topBarBack, "BackButton", options.OnClickTopBarBack);

            options.languageSelect = Selector(options.generalRoot, "language", "LANGUAGE");
            Selector(options.generalRoot, "swapButtons", "SWAP_BUTTONS");
            Selector(options.generalRoot, "minimap", "MINIMAP");
            Selector(options.generalRoot, "gameReadyVibrate", "VIBRATION");
            Selector(options.generalRoot, "profilePicture", "PROFILE_PICTURE");
            Selector(options.graphicsRoot, "resolution", "RESOLUTION");
            Selector(options.graphicsRoot, "textureQuality", "TEXTURE_QUALITY");

            options.soundSlider = VolumeSlider(options.audioRoot, "sound_volume", "SOUND");
            options.musicSlider = VolumeSlider(options.audioRoot, "music_volume", "MUSIC");
            for (int i = 0; i < 3; i++)
            {
                var music = Child(options.audioRoot.transform, "RaceMusic" + i).AddComponent<MusicSelectToggle>();
                music.MusicIdx = i;
                music.toggle.onValueChanged.AddListener(on => music.OnTouch());
            }

            Under(options.aboutRoot.transform, options.aboutMenu.transform, options.aboutData.transform);
            AddButton(options.aboutMenu.transform, "TermsButton", options.OnTermsOfService);
            AddButton(options.aboutMenu.transform, "PrivacyButton", options.OnPrivacyPolicy);
            AddButton(options.aboutMenu.transform, "AdChoicesButton", options.OnADChoices);
            Under(options.aboutMenu.transform, options.aboutDatabButton.transform);
            options.aboutDatabButton.AddComponent<Button>().onClick.AddListener(options.OnDataManagement);
            AddButton(options.aboutData.transform, "DeleteDataButton", options.OnDeleteMyData);
            AddButton(options.aboutData.transform, "OptOutButton", options.OnDontCollectMyData);

            Under(options.developRoot.transform, options.IpInput, options.massInput, options.IpText, options.UnlockLevelText);
            AddButton(options.developRoot.transform, "SetIpButton", options.DevelopSetIP);
            AddButton(options.developRoot.transform, "SetMassButton", options.DevelopSetMass);
            AddButton(options.developRoot.transform, "UnlockAllButton", options.SetUnlockAllLevel);
        }

        /// <summary>A setting's row of value buttons, made from the option button prefab.</summary>
        static SelectionButtonController Selector(GameObject page, string key, string title)
        {
            var selector = Child(page.transform, key).AddComponent<SelectionButtonController>();
            Object.DestroyImmediate(selector.buttonPrefab);
            selector.buttonPrefab = (GameObject)Resources.Load("SelectionOption");
            selector.settingsKey = key;
            selector.title = title;
            return selector;
        }

        /// <summary>A volume slider from 0 to 1, shown in percent; moving it updates its setting.</summary>
        static SliderSelectionController VolumeSlider(GameObject page, string key, string title)
        {
            var slider = Child(page.transform, key).AddComponent<SliderSelectionController>();
            slider.type = SliderSelectionController.SliderValueType.PERCENT;
            slider.playerPrefsKey = key;
            slider.title = title;
            slider.suffix = "%";
            slider.slider.onValueChanged.AddListener(v => slider.OnValueUpdate());
            return slider;
        }
    }
}
