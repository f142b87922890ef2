/*
 * Start-screen menu. Five buttons each switch which of five child panels is visible. Buttons and
 * panels are looked up by child name in Awake, and the create-project panel counts as current at
 * first. SetUIpanel hides the current panel and shows the chosen one. The register button also
 * enables a Decrypt component and opens its registration page before switching.
 */
using UnityEngine;
using UnityEngine.UI;

public class Startuimanger : MonoBehaviour
{


    Button creatpro, registsoftware, userlogin, worksmanager, usermanager;
    GameObject uicreatpro, uiregistsoftware, uiuserlogin, uiworksmanager, uiusermanger, uipanel;
    public Decrypt decrypt;

    void Awake()
    {
        Findbtn(ref creatpro, "creatpro", ref uicreatpro, "creatproui");
        Findbtn(ref registsoftware, "RegistSoftware", ref uiregistsoftware, "RegistSoftwareUI");
        Findbtn(ref userlogin, "UserLogin", ref uiuserlogin, "UIUserLogin");
        Findbtn(ref worksmanager, "WorksManager", ref uiworksmanager, "UIWorksManager");
        Findbtn(ref usermanager, "UserManager", ref uiusermanger, "UIUserManager");

        // The create panel counts as current, so the first switch hides it whatever its initial
        // state in the scene.
        uipanel = uicreatpro;

        creatpro.onClick.AddListener(() =>
        {
            SetUIpanel(uicreatpro);
        });

        registsoftware.onClick.AddListener(() =>
        {
            // Decrypt is enabled before OpenRegistpage is called on it.
            decrypt.enabled = true;
            decrypt.OpenRegistpage();
            SetUIpanel(uiregistsoftware);
        });

        userlogin.onClick.AddListener(() =>
        {
            SetUIpanel(uiuserlogin);
        });

        worksmanager.onClick.AddListener(() =>
        {
            SetUIpanel(uiworksmanager);
        });

        usermanager.onClick.AddListener(() =>
        {
            SetUIpanel(uiusermanger);
        });


    }

    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }


    public void Findbtn(ref Button btn, string btnname, ref GameObject uiobj, string objname)
    {
        // transform.Find searches only direct children by name. A missing child makes GetComponent
        // throw here in Awake.
        btn = this.transform.Find(btnname).GetComponent<Button>();
        uiobj = this.transform.Find(objname).gameObject;
    }


    public void SetUIpanel(GameObject uipan)
    {
        // Choosing the panel that is already current hides it and then shows it again, so it stays
        // visible.
        uipanel.SetActive(false);


        uipanel = uipan;

        uipanel.SetActive(true);

    }














}
