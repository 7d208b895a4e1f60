// Builders for the UI objects the scenes hold: canvases, texts with their localization terms,
// buttons, images and sliders. Art is a blank placeholder named after the asset.
using I2.Loc;
using Script.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameHost
{
    public static class Ui
    {
        public static Sprite Art(string name) => Resources.Load<Sprite>("Art/" + name);

        public static GameObject Node(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static Canvas Canvas(string name, Transform parent = null, bool enabled = true, float alpha = 1f)
        {
            var go = Node(name, parent);
            var canvas = go.AddComponent<Canvas>();
            canvas.enabled = enabled;
            go.AddComponent<CanvasGroup>().alpha = alpha;
            return canvas;
        }

        /// <summary>A menu screen: its canvas (hidden until the screen's Init fades it in) and its own camera.</summary>
        public static T Screen<T>(string name, UIScreens backFrom = UIScreens.None) where T : ScreenBoilerPlate
        {
            var canvas = Canvas(name, enabled: false, alpha: 0f);
            var screen = canvas.gameObject.AddComponent<T>();
            screen.Canvas = canvas;
            screen.Camera = Wire.Object(name + "Camera");
            screen.Camera.AddComponent<Camera>();
            if (backFrom != UIScreens.None)
            {
                Node("BackButton", canvas.transform).AddComponent<BackButton>().CurrentScreen = backFrom;
            }

            return screen;
        }

        public static TextMeshProUGUI Text(Transform parent, string name, string text = "")
        {
            var label = Node(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        /// <summary>A text that shows a localization term.</summary>
        public static Localize Label(Transform parent, string name, string term)
        {
            var text = Text(parent, name);
            var localize = text.gameObject.AddComponent<Localize>();
            localize.Term = term;
            return localize;
        }

        /// <summary>A button with its image and label; without onClick, the code that holds it adds its own listener.</summary>
        public static Button Button(Transform parent, string term, UnityAction onClick = null)
        {
            var go = Node(term + "Button", parent);
            var button = go.AddComponent<Button>().Set("m_TargetGraphic", go.AddComponent<Image>());
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }

            Label(go.transform, "Label", term);
            return button;
        }

        public static Image Image(Transform parent, string name, string art = null)
        {
            var image = Node(name, parent).AddComponent<Image>();
            image.sprite = art == null ? null : Art(art);
            return image;
        }

        public static Slider Slider(Transform parent, string name, UnityAction<float> onChange)
        {
            var slider = Node(name, parent).AddComponent<Slider>();
            slider.onValueChanged.AddListener(onChange);
            return slider;
        }
    }
}
