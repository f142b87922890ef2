/*
 * Builds the game's three scenes in code and registers them with Engine by index and name: 0
 * "start", 1 "LoadingScene", 2 "Final". Each builder creates the objects the scripts look for,
 * fills the fields the scripts read, and ties buttons to methods through persistent listeners, as
 * a saved scene would. Small helpers make a named child object carrying one component: a Text, a
 * Button with an Image and a caption, an InputField or a Dropdown. Prefabs and panels that start
 * hidden are built under inactive parents. Fields that art would fill get empty objects that carry
 * only a name.
 */
using System;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using FFmpeg.Demo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the three scenes that Unity would load from scene files: the objects the scripts
/// look up, the Inspector fields they read and the button clicks wired in the Inspector. Art is
/// missing: sprites, sounds and textures are blank placeholders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // The builders are passed as delegates and are not run here.
        Engine.RegisterScene(0, "start", BuildStart);
        Engine.RegisterScene(1, "LoadingScene", BuildLoading);
        Engine.RegisterScene(2, "Final", BuildFinal);
    }

    /// <summary>
    /// A null parent makes a root object. Passing false hides the object and, through the
    /// hierarchy, everything built under it.
    /// </summary>
    static GameObject Go(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        // The new object is named after the component's role, and the component is returned; its
        // object is reached through .gameObject.
        return Go(name, parent).AddComponent<T>();
    }

    static Text Txt(string name, GameObject parent, string text = null)
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// A button carries an Image, the Button and a child "Text" whose caption is the button's own
    /// name, so show prints the name it is clicked by.
    /// </summary>
    static Button Btn(string name, GameObject parent)
    {
        GameObject go = Go(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        Txt("Text", go, name);
        return b;
    }

    /// <summary>A button wired in the Inspector to a method, named after the method.</summary>
    static Button Wired(GameObject parent, UnityEngine.Object target, string method, params object[] args)
    {
        Button b = Btn(method, parent);
        b.onClick.AddPersistentListener(target, method, args);
        return b;
    }

    static InputField Field(string name, GameObject parent, string text = "")
    {
        InputField f = Add<InputField>(name, parent);
        f.text = text;
        return f;
    }

    static Dropdown Drop(string name, GameObject parent, params string[] options)
    {
        Dropdown d = Add<Dropdown>(name, parent);
        foreach (string o in options)
            d.options.Add(new Dropdown.OptionData(o));
        return d;
    }

    static T Art<T>(string name) where T : UnityEngine.Object, new()
    {
        // A blank object whose only content is its name.
        return new T { name = name };
    }

    /// <summary>Sets an Inspector field, private [SerializeField] ones too.</summary>
    static void Inspector(object target, string field, object value)
    {
        // Only fields declared on the target's own type are found, and a name that matches none
        // makes GetField return null, so SetValue throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void BuildStart()
    {
        // The console object also carries a Text.
        Add<MyConsole>("MyConsole", null).gameObject.AddComponent<Text>();

        // The cell prefab sits under an inactive root, so it stays hidden and list never shows its
        // buttons; copies are made from it later.
        GameObject prefabs = Go("Prefabs", null, false);
        CellView cell = Add<CellView>("CellView", prefabs);
        GameObject cellGo = cell.gameObject;
        cell.proimg = Add<RawImage>("proimg", cellGo);
        cell.proname = Txt("proname", cellGo);
        cell.director = Txt("director", cellGo);
        cell.filmtime = Txt("filmtime", cellGo);
        cell.piclength = Txt("piclength", cellGo);
        cell.recenttime = Txt("recenttime", cellGo);
        cell.propath = Field("propath", cellGo);
        // The cell's five action buttons are tied to the cell itself.
        foreach (string method in new[] { "OpenProject", "DeletProject", "CopyProject", "ExportProject", "GoProjectpath" })
            Wired(cellGo, cell, method);

        Decrypt decrypt = Add<Decrypt>("Decrypt", null);
        decrypt.enabled = false;
        GetWebtime webtime = Add<GetWebtime>("GetWebtime", null);
        decrypt.getWebtime = webtime;

        Startuimanger tabs = Add<Startuimanger>("Startuimanger", null);
        tabs.decrypt = decrypt;
        GameObject tabsGo = tabs.gameObject;
        // Five tab buttons; the project-creation panel starts shown and the other four panels
        // start hidden.
        foreach (string tab in new[] { "creatpro", "RegistSoftware", "UserLogin", "WorksManager", "UserManager" })
            Btn(tab, tabsGo);
        GameObject create = Go("creatproui", tabsGo);
        GameObject regist = Go("RegistSoftwareUI", tabsGo, false);
        Go("UIUserLogin", tabsGo, false);
        Go("UIWorksManager", tabsGo, false);
        Go("UIUserManager", tabsGo, false);

        // The registration pages start hidden inside the hidden registration panel, and the
        // success and failure pages sit inside page4.
        decrypt.page1 = Go("page1", regist, false);
        decrypt.page2 = Go("page2", regist, false);
        decrypt.page3 = Go("page3", regist, false);
        decrypt.page4 = Go("page4", regist, false);
        decrypt.pageSuc = Go("pageSuc", decrypt.page4, false);
        decrypt.pageFaild = Go("pageFaild", decrypt.page4, false);
        decrypt.inputmacid = Field("inputmacid", decrypt.page1);
        decrypt.inputusername = Field("inputusername", decrypt.page1);
        decrypt.inputemail = Field("inputemail", decrypt.page1);
        decrypt.inputseriaNum = Field("inputseriaNum", decrypt.page1);
        decrypt.btncontinue = Btn("btncontinue", decrypt.page1);
        decrypt.t1 = Txt("t1", decrypt.page3);
        decrypt.t2 = Txt("t2", decrypt.page3);
        decrypt.t3 = Txt("t3", decrypt.page3);
        decrypt.t4 = Txt("t4", decrypt.page3);
        decrypt.btncommit = Btn("btncommit", decrypt.page3);
        decrypt.inputRegistCode = Field("inputRegistCode", decrypt.page2);
        decrypt.btndecrpt = Btn("btndecrpt", decrypt.page2);

        Startcontrol control = Add<Startcontrol>("Startcontrol", null);
        GameObject controlGo = control.gameObject;
        control.cellviewprafab = cell;
        control.inputname = Field("inputname", create);
        control.inputdirect = Field("inputdirect", create);
        // The frame-rate field starts at 12.
        control.inputfps = Field("inputfps", create, "12");
        control.dropCompressTimes = Drop("dropCompressTimes", create, "1", "2", "4", "5", "8");
        control.dropCanvas = Drop("dropCanvas", create, "1920x1080", "1280x720", "2592x1944");
        control.creatok = Btn("creatok", create);
        control.savePathtxt = Txt("savePathtxt", controlGo);
        control.BtnsetSavePath = Btn("BtnsetSavePath", controlGo);
        control.openSavepath = Btn("openSavepath", controlGo);
        Wired(controlGo, control, "Openfile");
        // No container is set, so the stub scroller puts cells directly under ProjectList.
        control.myscor = Add<EnhancedScroller>("ProjectList", controlGo);

        Versioncontrol version = Add<Versioncontrol>("Versioncontrol", null);
        version.versiontext = Txt("versiontext", version.gameObject);
        Wired(version.gameObject, version, "CheckUpdate");
    }

    static void BuildLoading()
    {
        LoadingAsync loading = Add<LoadingAsync>("LoadingAsync", null);
        // LoadingAsync's fields are set by reflection with Inspector rather than by assignment,
        // which also reaches [SerializeField] private fields.
        Inspector(loading, "loadingSlider", Add<Slider>("loadingSlider", loading.gameObject));
        Inspector(loading, "loadingText", Txt("loadingText", loading.gameObject));
    }

    static void BuildFinal()
    {
        GameManager manager = Add<GameManager>("GameManager", null);

        Texture2D imgcam = Art<Texture2D>("imgcam");
        GameObject cam = Go("Camera拍照", null);
        UChromaKey uck = cam.AddComponent<UChromaKey>();
        // The IP camera address comes from the IPCAM_URL environment variable, with a local
        // snapshot address as the fallback.
        uck.ipcamUrl = Environment.GetEnvironmentVariable("IPCAM_URL") ?? "http://localhost:8080/snapshot.jpg";
        cam.AddComponent<AudioSource>();
        Camerascript camscript = cam.AddComponent<Camerascript>();
        camscript.uck = uck;
        camscript.webcamraw = Add<RawImage>("webcamraw", null);
        // One RawImage is both Camerascript's webcam image and the chroma key's live view.
        uck.liveView = camscript.webcamraw;
        camscript.m_clip = Art<AudioClip>("shutter");
        camscript.rt = Art<RenderTexture>("rt");
        manager.uChromaKey = uck;

        // The camera and listener are handed to NatCorderVideo further down.
        GameObject mainCamera = Go("Main Camera", null);
        Camera camera = mainCamera.AddComponent<Camera>();
        AudioListener listener = mainCamera.AddComponent<AudioListener>();
        // One AudioSource is shared by the play controls and the sound panel.
        AudioSource playAudio = Add<AudioSource>("PlayAudio", null);

        Text current = Txt("current frame", null);
        // Neither these texts nor the buttons below are kept in a field; they exist so that
        // scripts can find them by name.
        Txt("currenttime", null);
        Txt("fps", null);
        foreach (string b in new[] { "btnsetup", "insertCamera", "btntakephoto", "btntimelapse", "btnplaycontrol", "btnsoundset", "btnpublish", "btnkeying" })
            Btn(b, null);
        Go("waterMark", null);
        GameObject grid = Go("grid", null);
        Add<RawImage>("ycpimg", null);
        RawImage cambg = Add<RawImage>("cambg", null);
        // The same toggle goes to Camerascript here and to the keying panel further down.
        Toggle togiskeying = Add<Toggle>("togiskeying", null);
        camscript.iskeytog = togiskeying;
        Text subtitle = Txt("subtitle", null);
        // The subtitle Text also goes to UisetFont and to the sound panel.
        UisubtitleDisplayCon subtitleDisplay = subtitle.gameObject.AddComponent<UisubtitleDisplayCon>();

        EnhancedScroller scroller = Add<EnhancedScroller>("Scroller", null);
        // With a container set, the stub scroller puts its cells under "Container".
        scroller.container = Go("Container", scroller.gameObject).transform;
        PlayerScrollerController controller = Add<PlayerScrollerController>("PlayerScrollerController", null);
        controller.myScroller = scroller;
        controller.myScrollerTweenType = EnhancedScroller.TweenType.immediate;
        controller.imgcam = imgcam;
        controller.imgalpzero = Art<Texture2D>("imgalpzero");
        controller.uChromaKey = uck;
        controller.uisubtitleDisplayCon = subtitleDisplay;
        // An "Import" object holding a button "Openfile" bound to the controller.
        Wired(Go("Import", null), controller, "Openfile");

        // The Final scene has its own inactive Prefabs root, which keeps the player cell prefab
        // hidden.
        GameObject prefabs = Go("Prefabs", null, false);
        PlayerCellView cellPrefab = Add<PlayerCellView>("PlayerCellView", prefabs);
        cellPrefab.picnameindex = Txt("picnameindex", cellPrefab.gameObject);
        cellPrefab.rawimg = Add<RawImage>("rawimg", cellPrefab.gameObject);
        cellPrefab.imagechoice = Add<Image>("imagechoice", cellPrefab.gameObject);
        cellPrefab.textposindex = Txt("textposindex", cellPrefab.gameObject);
        cellPrefab.imgclip = Add<Image>("imgclip", cellPrefab.gameObject);
        controller.playerCellViewPrefab = cellPrefab;

        GameObject preview = Go("previewRaw", null);
        preview.AddComponent<RawImage>();
        // The editor is made further down, so select.uip is filled in once it exists.
        Btnselectscripts select = preview.AddComponent<Btnselectscripts>();

        // Set up
        Uisetting setting = Add<Uisetting>("Set up", null);
        GameObject setup = setting.gameObject;
        setting.ucks = uck;
        Btn("帧率", setup);
        Btn("switchcam", setup);
        Field("inputfps", setup);
        Field("inputtitle", setup);
        Btn("amcap", setup);
        // The IP camera is opened through Uisetting's OpenIPcam.
        Wired(setup, setting, "OpenIPcam");

        // Cam set
        Uicamset camset = Add<Uicamset>("Cam set", null);
        foreach (string b in new[] { "第一帧", "最后一帧", "拍摄帧", "参考网格", "btnycp" })
            Btn(b, camset.gameObject);

        // TimeLapse
        Uitimelapsephoto timelapse = Add<Uitimelapsephoto>("TimeLapse", null);
        timelapse.startimg = Art<Sprite>("startimg");
        timelapse.stopimg = Art<Sprite>("stopimg");
        Btn("startTL", timelapse.gameObject);
        // The time-lapse fields start at 1 and 5.
        Field("inptimelapse", timelapse.gameObject, "1");
        Field("inpt", timelapse.gameObject, "5");

        // PlayControl
        Uiplaycontrol play = Add<Uiplaycontrol>("PlayControl", null);
        foreach (string b in new[] { "tostart", "play", "stepbackward", "stepforward", "toend", "soundmute", "loop" })
            Btn(b, play.gameObject);
        play.audioSource = playAudio;
        play.playimg = Art<Sprite>("playimg");
        play.pauseimg = Art<Sprite>("pauseimg");
        play.singleimg = Art<Sprite>("singleimg");
        play.loopimg = Art<Sprite>("loopimg");
        play.imgsound = Art<Sprite>("imgsound");
        play.imgmute = Art<Sprite>("imgmute");
        // One play-control panel is shared by the manager, the controller, NatCorderVideo and the
        // sound panel.
        manager.uiplayc = play;
        controller.uiplayc = play;

        // PicEditor
        Uipiceditor editor = Add<Uipiceditor>("PicEditor", null);
        foreach (string b in new[] { "复制", "剪切", "删除", "清空", "翻转" })
            Btn(b, editor.gameObject);
        // The paste button has a second text under it besides its caption.
        Txt("粘贴提示", Btn("粘贴", editor.gameObject).gameObject);
        select.uip = editor;

        // Publish
        Creatvidoffmpeg video = Add<Creatvidoffmpeg>("Publish", null);
        GameObject publish = video.gameObject;
        controller.creatvidoffmpeg = video;
        video.progresss = Add<ProgressView>("ProgressView", publish);
        video.progresss.output = Txt("output", video.progresss.gameObject);
        // The progress view starts hidden.
        video.progresss.gameObject.SetActive(false);
        Slider copySlider = Add<Slider>("Copyslider", publish);
        // Copymovepic is called with the copy slider as its argument.
        Wired(publish, video, "Copymovepic", copySlider);
        // Several scripts share the Publish object, and each gets its own button named after its
        // method.
        NatCorderVideo natcorder = publish.AddComponent<NatCorderVideo>();
        natcorder.cam = camera;
        natcorder.audioListener = listener;
        natcorder.uiplaycontrol = play;
        Wired(publish, natcorder, "CreatVideo");
        ExportSrt srt = publish.AddComponent<ExportSrt>();
        Wired(publish, srt, "ExportSrtMethos");
        UisetFont setFont = publish.AddComponent<UisetFont>();
        setFont.subFont = subtitle;
        Uploadproject upload = publish.AddComponent<Uploadproject>();
        upload.btnupload = Btn("btnupload", publish);
        Myprocessview process = Add<Myprocessview>("Myprocessview", publish);
        Add<Image>("progress", process.gameObject);
        Txt("output", process.gameObject);
        Btn("btnok", process.gameObject);
        // Two children are assigned to the process view, and the other three are reached by name.
        process.openurl = Btn("openurl", process.gameObject);
        process.urltxt = Field("urltxt", process.gameObject);
        upload.myprocessview = process;

        // uisoundset
        Uisoundset sound = Add<Uisoundset>("uisoundset", null);
        GameObject soundGo = sound.gameObject;
        foreach (string b in new[] { "record", "import", "delet", "playaudio" })
            Btn(b, soundGo);
        foreach (string t in new[] { "name", "from", "to", "timelength" })
            Txt(t, soundGo);
        sound.txttips = Txt("txttips", soundGo);
        sound.uiplaycontrol = play;
        sound.audioSource = playAudio;
        sound.startrecord = Art<Sprite>("startrecord");
        sound.endrecord = Art<Sprite>("endrecord");
        sound.subtitleTextDisplay = subtitle;
        sound.btnAsr = Btn("btnAsr", soundGo);
        sound.btnOpenSubpage = Btn("btnOpenSubpage", soundGo);
        // The subtitle edit page starts shown and is also handed to KeyboardManger.
        sound.subEditpage = Go("subEditpage", soundGo);
        sound.subtitleEditText = Txt("subtitleEditText", sound.subEditpage);
        sound.fromeditTxt = Txt("fromeditTxt", sound.subEditpage);
        sound.toeditTxt = Txt("toeditTxt", sound.subEditpage);
        sound.btneditSUbOk = Btn("btneditSUbOk", sound.subEditpage);
        controller.uisoundset = sound;
        RecMicAudio mic = Add<RecMicAudio>("RecMicAudio", null);
        mic.image = Add<Image>("volume", mic.gameObject);
        sound.recMicAudio = mic;

        // uikeying
        Uckcontrol keying = Add<Uckcontrol>("uikeying", null);
        GameObject keyingGo = keying.gameObject;
        keying.uck = uck;
        keying.togiskeying = togiskeying;
        keying.btnchoicebg = Btn("btnchoicebg", keyingGo);
        // The background button is tied to the keying panel's Openfile and then hidden, so click
        // can't reach it until it is shown.
        keying.btnchoicebg.onClick.AddPersistentListener(keying, "Openfile");
        keying.btnchoicebg.gameObject.SetActive(false);
        keying.choiceclolr = Btn("choiceclolr", keyingGo);
        keying.uikeytog = Add<Toggle>("uikeytog", keyingGo);
        keying.sliderRgb = Add<Slider>("sliderRgb", keyingGo);
        keying.sliderHue = Add<Slider>("sliderHue", keyingGo);
        keying.sliderOp = Add<Slider>("sliderOp", keyingGo);
        keying.sliderEdgeshar = Add<Slider>("sliderEdgeshar", keyingGo);
        // The sliders hold the values the keying panel starts with, as a scene file would.
        keying.sliderRgb.value = 0.66f;
        // These values, and the green key colour below, equal UChromaKey's own defaults for Range,
        // HueRange, opacity and edgeSharpness.
        keying.sliderHue.value = 0.63f;
        keying.sliderOp.value = 1f;
        keying.sliderEdgeshar.value = 0.5f;
        keying.textRgb = Txt("textRgb", keyingGo);
        keying.textHue = Txt("textHue", keyingGo);
        keying.textOp = Txt("textOp", keyingGo);
        keying.textEdgeshar = Txt("textEdgeshar", keyingGo);
        keying.colordis = Add<Image>("colordis", keyingGo);
        keying.cambg = cambg;
        keying.keycursor = Art<Texture2D>("keycursor");
        keying.thiscolor = Color.green;

        ImportPic importPic = Add<ImportPic>("ImportPic", null);
        // The import button passes "jpg" to Openfile.
        Wired(importPic.gameObject, importPic, "Openfile", "jpg");

        KeyboardManger keyboard = Add<KeyboardManger>("KeyboardManger", null);
        // The keyboard handler gets the grid, the subtitle edit page, the manager and the keying
        // panel.
        keyboard.grid = grid;
        keyboard.sub = sound.subEditpage;
        keyboard.gameManager = manager;
        keyboard.uckcontrol = keying;
    }
}
