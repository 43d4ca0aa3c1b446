/*
 * Builds by reflection a complete object tree for Ui_Manager and every MonoBehaviour it
 * references, so the game's behaviours start with their fields populated. Build resets the shared
 * singletons map and makes the Canvas and one object per manager type. Fill then walks each
 * component's public fields, reusing a singleton where the type matches and otherwise creating a
 * named child through Make and Child. Prefabs, Paths and ToggleGroups then add the objects and
 * groups that field names alone cannot produce. The options are written next, and
 * SceneRunner.Begin is called only once everything is wired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene that Unity would load: the root Canvas with one object per Gui, the managers,
/// a child named after each field of a Unity type, the children the code finds by path and the
/// sample prefabs, all wired as the inspector would. Art is a placeholder named after its field.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Settings taken from the command line: Relay defaults to an empty string, Store to Google,
    /// the three flags to false, and PrefsFile stays null unless given.
    /// </summary>
    public class Options
    {
        public string PrefsFile;
        public string Relay = string.Empty;
        public App_Stores Store = App_Stores.Google;
        public bool Profile, Balance, CreateLevels;
    }

    // Fields that stand inside another field's object rather than directly under their owner.
    static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
    {
        { "ButtonsRect", "ButtonsPanel" }, { "SelectQuadButtons", "ButtonsRect" }, { "closeToggles_Btn", "ButtonsPanel" },
        { "EnemyButtonsRect", "EnemyButtonsPanel" }, { "EnemySelectQuadButtons", "EnemyButtonsRect" }, { "closeEnemyToggles_Btn", "EnemyButtonsPanel" },
        { "MyArmy_Toggle", "PlayCustom_UIs" }, { "EnemyArmy_Toggle", "PlayCustom_UIs" },
        { "armyBlueGold_Txt", "PlayCustom_UIs" }, { "armyRedGold_Txt", "PlayCustom_UIs" },
        { "MyArmyMulti_Toggle", "PlayMultiplayer_UIs" }, { "EnemyArmyMulti_Toggle", "PlayMultiplayer_UIs" },
        { "multi_player_Txt", "PlayMultiplayer_UIs" }, { "multi_enemy_Txt", "PlayMultiplayer_UIs" }, { "multiTime_Txt", "PlayMultiplayer_UIs" },
        { "multiAvailableBlueGold_Txt", "PlayMultiplayer_UIs" }, { "multiAvailableRedGold_Txt", "PlayMultiplayer_UIs" },
        { "playerNameBG", "PlayMultiplayer_UIs" }, { "enemyNameBG", "PlayMultiplayer_UIs" },
        { "level_Txt", "PlayLevels_UIs" }, { "gold_Txt", "PlayLevels_UIs" }, { "LockedPanel", "PlayLevels_UIs" },
        { "cancel_Btn", "loadingPanel" },
    };

    /// <summary>
    /// One component per exact field type; Fill hands this same instance to every field of that
    /// type, so each manager exists once per Build.
    /// </summary>
    static readonly Dictionary<Type, Component> singletons = new Dictionary<Type, Component>();

    /// <summary>
    /// Fill must run only after every singleton is registered, so a field typed as another manager
    /// receives that shared instance rather than a fresh child; Prefabs, Paths and ToggleGroups in
    /// turn rely on the objects Fill created.
    /// </summary>
    public static Ui_Manager Build(Options options)
    {
        // Both are cleared first, so calling Build a second time starts from an empty map.
        SceneRunner.Clear();
        singletons.Clear();
        PlayerPrefs.FilePath = options.PrefsFile;

        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();
        // Child creates both levels, Shop_Panel and then BossButtonsInApp_Panel inside it,
        // directly under the Canvas.
        Child(canvas, "Shop_Panel/BossButtonsInApp_Panel");

        Ui_Manager ui = new GameObject("Ui_Manager").AddComponent<Ui_Manager>();
        ui.Canvas = canvas;
        ui.canvasScaler = scaler;
        // Registered before the loop, so any other component's field of type Ui_Manager resolves
        // to this instance.
        singletons[typeof(Ui_Manager)] = ui;
        // Only public fields whose type derives from MonoBehaviour become singletons; each gets
        // its own object named after the type, not after the field.
        foreach (FieldInfo f in typeof(Ui_Manager).GetFields().Where(f => typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)))
        {
            var go = new GameObject(f.FieldType.Name);
            // Types ending in _Gui are treated as screens and placed under the Canvas; the
            // managers stay at the root.
            if (f.FieldType.Name.EndsWith("_Gui")) go.transform.SetParent(canvas.transform);
            singletons[f.FieldType] = go.AddComponent(f.FieldType);
        }
        // Filling happens only after all singletons exist, so references between managers resolve
        // to the shared instances whatever their order in the map.
        foreach (Component c in singletons.Values.ToList()) Fill(c);

        Prefabs(ui);
        Paths(ui);
        ToggleGroups(ui);

        // As the scene is saved: the main menu's canvas on, the other screens' off.
        foreach (Gui_Base gui in singletons.Values.OfType<Gui_Base>()) gui.SetCanvas(gui == ui.main_Gui);

        // The options are copied last, over whatever the components hold after filling.
        ui.packagesManager.whichStore = options.Store;
        ui.connectionScreen.serverAddress = options.Relay;
        ui.level_Manager.IsProfile = options.Profile;
        ui.level_Manager.IsBalance = options.Balance;
        ui.level_Manager.CreateLevels = options.CreateLevels;

        // Called last, after every field, group and option is set.
        SceneRunner.Begin();
        return ui;
    }

    /// <summary>
    /// Walks the slash-separated path one name at a time, creating each missing level as a new
    /// GameObject and reusing existing ones, so the same path always returns the same object.
    /// Example: "A/B" under X finds or makes X/A, then X/A/B. Transform.Find returns the first
    /// child with a name, so duplicate names resolve to the first.
    /// </summary>
    static GameObject Child(GameObject parent, string path)
    {
        Transform current = parent.transform;
        foreach (string part in path.Split('/'))
        {
            Transform next = current.Find(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                next.SetParent(current);
            }
            current = next;
        }
        return current.gameObject;
    }

    /// <summary>
    /// Adds a Text to the object at the path, creating the path as needed; the default empty text
    /// is skipped by Host's screen listing until code sets one.
    /// </summary>
    static Text Label(GameObject parent, string path, string text = "")
    {
        Text t = Child(parent, path).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // Gives each unset inspector field of the component its object, as the scene would.
    static void Fill(Component owner)
    {
        // Only public instance fields are visited; private state and properties are never filled.
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields that already hold a value are kept, and value-type fields box to a non-null
            // object, so ints, floats, enums and structs are never touched.
            if (f.GetValue(owner) != null || f.IsDefined(typeof(HideInInspector))) continue;
            Type type = f.FieldType;
            // The branches are tried in order: shared singleton, the owner's own component for
            // names starting with "this", a named placeholder for Sprite and AudioClip, a
            // component array, then a new child object; any other type stays null.
            if (singletons.TryGetValue(type, out Component single)) f.SetValue(owner, single);
            else if (f.Name.StartsWith("this") && type != typeof(GameObject)) f.SetValue(owner, Component(owner.gameObject, type));
            else if (type == typeof(Sprite) || type == typeof(AudioClip)) f.SetValue(owner, Placeholder(type, f.Name));
            else if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()))
            {
                // Component arrays always get five elements, each a child named after the field
                // plus its index, e.g. Buttons0 to Buttons4.
                Array items = Array.CreateInstance(type.GetElementType(), 5);
                for (int i = 0; i < items.Length; i++) items.SetValue(Make(owner, f.Name + i, type.GetElementType()), i);
                f.SetValue(owner, items);
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) f.SetValue(owner, Make(owner, f.Name, type));
        }
    }

    /// <summary>
    /// The asset is created through its parameterless constructor and named after the field, so
    /// Host.Show prints that field name as the sprite.
    /// </summary>
    static object Placeholder(Type type, string name)
    {
        var art = (UnityEngine.Object)Activator.CreateInstance(type);
        art.name = name;
        return art;
    }

    /// <summary>
    /// Finds or creates the child named after the field, moves it under its Parents entry if it has
    /// one, and equips it by type: a bare GameObject, a Selectable with image and label, or any
    /// other component. Example: ButtonsRect is made under its owner and then moved under
    /// ButtonsPanel, which Child creates on demand.
    /// </summary>
    static object Make(Component owner, string name, Type type)
    {
        GameObject go = Child(owner.gameObject, name);
        if (Parents.TryGetValue(name, out string parent)) go.transform.SetParent(Child(owner.gameObject, parent).transform);
        if (type == typeof(GameObject)) return go;
        // Selectables get an Image as their target graphic and a Label child carrying the field
        // name, so the screen listing shows the control by name.
        if (typeof(Selectable).IsAssignableFrom(type))
        {
            Selectable s = (Selectable)Component(go, type);
            s.image = go.AddComponent<Image>();
            // Only Buttons get a CanvasGroup on their own object, which Host.Refused checks when
            // the button is pressed.
            if (s is Button) go.AddComponent<CanvasGroup>();
            // Fields whose names start with "bonus" also get a Claimed_Img child with its own
            // CanvasGroup.
            if (name.StartsWith("bonus")) Child(go, "Claimed_Img").AddComponent<CanvasGroup>();
            Label(go, "Label", name);
            return s;
        }
        Component c = Component(go, type);
        // A MonoBehaviour created here has its own fields filled in turn, so nested behaviours are
        // wired to any depth.
        if (c is MonoBehaviour) Fill(c);
        return c;
    }

    /// <summary>
    /// Returns the component already on the object, adding one only if it is absent, so a "this"
    /// field and Make never add a second copy.
    /// </summary>
    static Component Component(GameObject go, Type type)
    {
        return go.GetComponent(type) ?? go.AddComponent(type);
    }

    // The sample prefabs that the code copies: a section picker, a square and a level image.
    static void Prefabs(Ui_Manager ui)
    {
        // ButtonSample and ButtonArmySample were created by Fill as bare GameObjects; here they
        // get their Image and Button and are then deactivated, so only the copies show.
        GameObject picker = ui.setUpArmy_Gui.ButtonSample;
        picker.AddComponent<Image>();
        picker.AddComponent<Button>();
        Child(picker, "Panel");
        picker.SetActive(false);

        GameObject square = ui.setUpArmy_Gui.ButtonArmySample;
        square.AddComponent<Image>();
        square.AddComponent<Button>();
        square.AddComponent<ArmyButton>().ui_Manager = ui;
        Child(square, "Army_Img").AddComponent<Image>();
        // Army_Img is the sample square's only child at this point, so the template starts with
        // its picture hidden.
        square.transform.GetChild(0).gameObject.SetActive(false);
        square.SetActive(false);

        // img1_Row1 is an Image field created by Fill; its object gets a Level_Txt label and is
        // hidden as the template.
        GameObject levelImage = ui.levelStats_Gui.img1_Row1.gameObject;
        Label(levelImage, "Level_Txt");
        levelImage.SetActive(false);
        // This runs after Fill, so levelStatsContent already exists when the level stats screen is
        // moved under it.
        ui.levelStats_Gui.transform.SetParent(ui.settings_Gui.levelStatsContent.transform);
    }

    // The children that the code finds by path, with the English texts that Start expects.
    static void Paths(Ui_Manager ui)
    {
        Label(ui.settings_Gui.tutorialContent, "Scroll View Tutorial/Content/Message/Message_Txt", "Tap the buttons to choose the troops you want to deploy on the battlefield!");
        // The child is created as Message2 so that Child does not return the first Message, and it
        // is renamed afterwards, so both messages end up with the same name.
        GameObject second = Child(ui.settings_Gui.tutorialContent, "Scroll View Tutorial/Content/Message2");
        Label(second, "Message_Txt", "Tap or swipe the small grey buttons to place the selected troop!");
        second.name = "Message";
        Label(ui.multiplayerConnect_Gui.gameObject, "Multiplayer_Background/Title_Img/Label");
        Label(ui.multiplayerConnect_Gui.infoPanel, "Title");
        Label(ui.multiplayerConnect_Gui.userNameInput.gameObject, "Placeholder");
        Label(ui.multiplayerConnect_Gui.loadingPanel, "Background/Title");
        Label(ui.loading_Gui.gameObject, "Title");
        // ShopGOs is the GameObject that Fill created on Level_Manager; the camera is added under
        // it.
        Child(ui.level_Manager.ShopGOs, "Shop Camera").AddComponent<Camera>();

        // One toggle per troop, under the Content of its group: bosses go in the legendary group
        // and the others in the classic group. Each is named by toggleName and gets a picture and
        // a label named after its Army value, e.g. IceDragon.
        foreach (TroopValues troop in ui.level_Manager.Troops)
        {
            CanvasGroup group = troop.isBoss ? ui.setUpArmy_Gui.LegendaryArmyGroup : ui.setUpArmy_Gui.ClassicArmyGroup;
            GameObject toggle = Child(group.gameObject, "Content/" + troop.toggleName);
            toggle.AddComponent<Toggle>().image = toggle.AddComponent<Image>();
            Child(toggle, "Army_Img").AddComponent<Image>().sprite = (Sprite)Placeholder(typeof(Sprite), troop.army.ToString());
            Label(toggle, "Army_Img/Name_Txt", troop.army.ToString());
        }
    }

    // The toggles that switch each other off, and the ones on when the scene loads.
    static void ToggleGroups(Ui_Manager ui)
    {
        SetUpArmy_Gui gui = ui.setUpArmy_Gui;
        Group(gui, "TeamGroup", gui.MyArmy_Toggle, gui.EnemyArmy_Toggle);
        Group(gui, "TeamMultiGroup", gui.MyArmyMulti_Toggle, gui.EnemyArmyMulti_Toggle);
        Group(gui, "ArmyTypeGroup", gui.ClassicArmy_Toggle, gui.LegendaryArmy_Toggle);
        // All troop toggles share a single group; Paths runs before this in Build, so the toggles
        // already exist.
        Group(gui, "TroopGroup", ui.level_Manager.Troops.Select(t => ui.TroopToggle(t.army)).ToArray());
        // Group has just turned on the first toggle in the list, Guard, which is a boss; this line
        // turns on the first non-boss, Hammer, and Unity's ToggleGroup then switches the Guard
        // toggle off.
        ui.TroopToggle(ui.level_Manager.Troops.First(t => !t.isBoss).army).isOn = true;
        gui.setEnemyArmy_Btn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates a named ToggleGroup object under the screen, puts each toggle in it and turns the
    /// first one on, so at least one toggle must be passed.
    /// </summary>
    static void Group(SetUpArmy_Gui gui, string name, params Toggle[] toggles)
    {
        ToggleGroup group = Child(gui.gameObject, name).AddComponent<ToggleGroup>();
        foreach (Toggle t in toggles) t.group = group;
        toggles[0].isOn = true;
    }
}
