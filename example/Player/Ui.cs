// Layout helpers for the host's scenes: objects made of the game's own components, with blank art, placed
// where a scene file would place them. They only lay out; the scripts do the work.
using UnityEngine;
using UnityEngine.Events;

namespace Player
{
    /// <summary>A modal panel as the game's panels expect it: a named root, a shadow, and a body that fades and scales.</summary>
    public struct Panel
    {
        public GameObject root;
        public Transform body;
        public s_Alpha alpha;
        public SpriteRenderer shadow;
    }

    public static class Ui
    {
        public static GameObject Child(Transform parent, string name, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>An inactive root, for the builder to fill before the game's scripts wake.</summary>
        public static GameObject Root(string name, float x = 0, float y = 0)
        {
            GameObject go = Child(null, name, x, y);
            go.SetActive(false);
            return go;
        }

        public static Sprite Blank(string name)
        {
            return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100);
        }

        public static Sprite[] Blanks(string name, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = Blank(name + "_" + i);
            return sprites;
        }

        public static SpriteRenderer Image(Transform parent, string name, float x = 0, float y = 0)
        {
            SpriteRenderer rend = Child(parent, name, x, y).AddComponent<SpriteRenderer>();
            rend.sprite = Blank(name);
            return rend;
        }

        public static s_Caption Caption(Transform parent, string name, float x = 0, float y = 0)
        {
            return AddCaption(Child(parent, name, x, y));
        }

        public static s_Caption AddCaption(GameObject go)
        {
            TMPro.TextMeshPro txt = go.AddComponent<TMPro.TextMeshPro>();
            s_Caption caption = go.AddComponent<s_Caption>();
            caption.txt = txt;
            return caption;
        }

        /// <summary>A clip of the given length with events: pairs of method name and time.</summary>
        public static AnimationClip Clip(string name, float length, params object[] events)
        {
            AnimationClip clip = new AnimationClip { name = name, length = length };
            for (int i = 0; i < events.Length; i += 2)
                clip.AddEvent(new AnimationEvent { functionName = (string)events[i], time = System.Convert.ToSingle(events[i + 1]) });
            return clip;
        }

        public static Animation Animation(GameObject go, params AnimationClip[] clips)
        {
            Animation anim = go.AddComponent<Animation>();
            foreach (AnimationClip clip in clips) anim.AddClip(clip, clip.name);
            return anim;
        }

        /// <summary>A button (or check box) owned by a panel: a collider tagged "Button", its sprite, light and text, the click animation.</summary>
        public static T Button<T>(Transform parent, string name, GameObject owner, float x, float y, UnityAction onClick, float width = 2, float height = 0.6f) where T : s_Button
        {
            GameObject go = Child(parent, name, x, y);
            go.tag = "Button";
            T button = go.AddComponent<T>();
            button.owner = owner;
            button.box2d = go.AddComponent<BoxCollider2D>();
            button.box2d.size = new Vector2(width, height);
            button.sprRend = go.AddComponent<SpriteRenderer>();
            button.sprRend.sprite = button.pEnabledSprite = Blank(name);
            button.pDisabledSprite = Blank(name + "_disabled");
            button.lightSprRend = Image(go.transform, "light");
            button.lightObj = button.lightSprRend.gameObject;
            button.lightObj.SetActive(false);
            button.txt = Child(go.transform, "text").AddComponent<TMPro.TextMeshPro>();
            button.gsTxtColor = new Color(0.5f, 0.5f, 0.5f, 1);
            button.anim = go.AddComponent<Animator>();
            button.anim.AddClip(Clip("button_click_0", 0.2f, "OnAnimationFinished", 0.2f), "button_click_0");
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        public static s_Button Button(Transform parent, string name, GameObject owner, float x, float y, UnityAction onClick, float width = 2, float height = 0.6f)
        {
            return Button<s_Button>(parent, name, owner, x, y, onClick, width, height);
        }

        public static s_CheckBox CheckBox(Transform parent, string name, GameObject owner, float x, float y, TCheckBoxName kind)
        {
            s_CheckBox box = Button<s_CheckBox>(parent, name, owner, x, y, null, 0.5f, 0.5f);
            box.checkBoxName = kind;
            box.checkedObj = Image(box.transform, "checked").gameObject;
            box.onClick.AddListener(box.CheckBoxClick);
            return box;
        }

        /// <summary>The root named as the scripts look it up, the shadow over what lies behind, the body with its alpha,
        /// and an invisible button over the body so that a click inside does not close the panel.</summary>
        public static Panel Panel(string name, float width, float height)
        {
            Panel p = new Panel { root = Root(name) };
            p.shadow = Image(p.root.transform, "shadow");
            p.shadow.color = new Color(0, 0, 0, 0.6f);
            p.body = Child(p.root.transform, "body").transform;
            p.alpha = p.body.gameObject.AddComponent<s_Alpha>();
            p.alpha.spritesAbsoluteAlpha = p.alpha.txtsAbsoluteAlpha = true;
            s_Button background = Button(p.body, "background", p.root, 0, 0, null, width, height);
            background.invisible = true;
            background.doBreak = background.doSound = false;
            return p;
        }

        public static Camera Camera()
        {
            GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 0, -10);
            return camera.AddComponent<Camera>();
        }

        /// <summary>The game's own cursor: follows the mouse, shows the tool in hand.</summary>
        public static s_Cursor Cursor()
        {
            GameObject go = Root("Cursor");
            s_Cursor cursor = go.AddComponent<s_Cursor>();
            cursor.tr = go.transform;
            cursor.cursorObj = Image(go.transform, "cursor").gameObject;
            go.SetActive(true);
            return cursor;
        }
    }
}
