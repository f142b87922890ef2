/*
 * Checks whether this machine holds a valid registration. The device's unique identifier is joined
 * with a serial number, hashed with MD5, and checked against an RSA PKCS#1 signature using a
 * public key read from streaming assets. At start, the signature and serial saved in PlayerPrefs
 * are checked. The decrypt button repeats the check with the typed serial and registration code. A
 * pass stores the signature and sets the static isRegist flag, which GameManager reads. The page
 * objects show input, confirmation and the success or failure result. Commit saves the serial and
 * posts the user's details as a web form.
 */
using Aliyun.OSS;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;

public class Decrypt : MonoBehaviour
{
    public InputField inputmacid;
    public InputField inputusername;
    public InputField inputemail;
    public InputField inputseriaNum;
    public InputField inputRegistCode;

    public GameObject page1;
    public GameObject page2;
    public GameObject page3;
    public GameObject page4;
    public GameObject pageSuc;
    public GameObject pageFaild;
    public Button btndecrpt;
    public Button btncommit;
    public Button btncontinue;
    string macid;
    string publicKey;
    public Text t1;
    public Text t2;
    public Text t3;
    public Text t4;

    public GetWebtime getWebtime ;
    /// <summary>
    /// Static and shared: GetWebtime also writes it, and GameManager reads it once in its Start to
    /// decide which features to lock.
    /// </summary>
    public static bool isRegist;
    /// <summary>
    /// The exact text that Dec hashes. Dec reads this field rather than a parameter, so it must be
    /// set before each call.
    /// </summary>
    string MacIDSerNum;
    // Start is called before the first frame update
    void Awake()
    {
        isRegist = false;
        // The device identifier is the first part of the signed text, so a signature made for one
        // machine will not verify on another.
        macid = SystemInfo.deviceUniqueIdentifier;
       inputmacid.text = macid;
    }
    void Start()
    {
        // When the trial-time component is enabled, it decides isRegist instead, and none of the
        // key loading or button listeners below are set up.
        if (getWebtime.enabled)
        {
            return;
        }
        string path = Application.streamingAssetsPath;
        //读取公钥
        if (File.Exists(path + "/publicKey.xml"))
        {
            MyConsole.ConsoleTips("密钥读取成功");

            publicKey = File.ReadAllText(path + "/publicKey.xml");
        }
        else
        {
            MyConsole.ConsoleTips("未读取到密钥");
            // Without the public key nothing can be checked, so the method stops before any
            // listeners are attached.
            return;
        }
        string SignFormatterStr = PlayerPrefs.GetString("Signature");
        string seri = PlayerPrefs.GetString("SerNum");  //获取的序列号
        // With no saved serial or signature from a previous run, the check below fails and the
        // failure page is shown.
        MacIDSerNum = macid + seri;
        Dec(SignFormatterStr);              //解密
        btndecrpt.onClick.AddListener(()=> {
            // The typed serial replaces the saved one in the signed text before the typed code is
            // checked.
            MacIDSerNum = macid + inputseriaNum.text;
            Dec(inputRegistCode.text);
        });
        btncontinue.onClick.AddListener(EventContinue);
        btncommit.onClick.AddListener(CommitRegistData);
    }
    public void Dec(string strdeformatter )
    {

        MyConsole.ConsoleTips("正在注册..............................");
           
        // Example: id "ABC" and serial "123" give the MD5 of the ASCII bytes of "ABC123". That
        // 16-byte digest is Base64-encoded here and decoded again inside SignatureDeformatter.
        if (SignatureDeformatter(publicKey, GetHashstr(MacIDSerNum), strdeformatter))
        {
            MyConsole.ConsoleTips("注册成功!");
            page4.SetActive(true);
            // Only a signature that verified is saved, so the next Start can pass silently.
            PlayerPrefs.SetString("Signature", strdeformatter);
            pageSuc.SetActive(true);
            pageFaild.SetActive(false);

            isRegist = true;

        }
        else
        {
            isRegist = false;
            page4.SetActive(true);
            pageSuc.SetActive(false);
            pageFaild.SetActive(true);

            MyConsole.ConsoleTips("注册失败！");
        }
    }
    public void OpenRegistpage()
    {
        if (isRegist)
        {
            page1.SetActive(false);
            page2.SetActive(false);
            page3.SetActive(false);
            page4.SetActive(true);
            pageSuc.SetActive(true);
            return;
        }
       if (inputmacid.text == null ||  inputusername.text == null||  inputseriaNum.text == null ||inputemail.text == null)
        {
            page1.SetActive(false);
            page2.SetActive(true);
            page3.SetActive(false);
            page4.SetActive(false);

        }
        else
        {
            page1.SetActive(true);
            page2.SetActive(false);
            page3.SetActive(false);
            page4.SetActive(false);
        }
    }
    public void EventContinue()
    {
        t1.text = inputmacid.text;
        t2.text = inputusername.text;
        t3.text = inputemail.text;
        t4.text = inputseriaNum.text;

        page2.SetActive(false);
        page3.SetActive(true);
    }


    /// <summary>
    /// 获取文字MD5
    /// </summary>
    /// <param name="strsource">要Hash的文字</param>
    /// <returns>Hash值的Base64字符串</returns>
    public string GetHashstr(string strsource)
    {
        String strHashbyte;

        try
        {
            HashAlgorithm hash = HashAlgorithm.Create("MD5");//选择哈希方式  
 
            // ASCII turns any non-ASCII character into '?'. The signing side in Encryption encodes
            // the same way, so both produce the same digest.
            byte[] myByte = Encoding.ASCII.GetBytes(strsource);

            byte[] data = hash.ComputeHash(myByte);

            strHashbyte = System.Convert.ToBase64String(data);//转成字符串，以备显示
            return strHashbyte;
        }
        catch (Exception)
        {

            throw;
        }
    }

    /// <summary>
    ///  签名的反格式化
    /// </summary>
    /// <param name="strkeypublic">公钥</param>
    /// <param name="strHashbyteDoformatter">Hash值（Base64）</param>
    /// <param name="strDeformatterdata">签名数据（Base64）</param>
    /// <returns></returns>
    public bool SignatureDeformatter(string strkeypublic, string strHashbyteDoformatter, string strDeformatterdata) {
        try {
            byte[] hashbyte=Convert.FromBase64String(strHashbyteDoformatter);
      
          
            RSACryptoServiceProvider rsao = new RSACryptoServiceProvider();
            rsao.FromXmlString(strkeypublic);//载入公钥
            RSAPKCS1SignatureDeformatter rsaDeformatter = new RSAPKCS1SignatureDeformatter(rsao);
            // The hash name must match the one the signer used, or verification fails.
            rsaDeformatter.SetHashAlgorithm("MD5");

            byte[] seriNumtmp = Convert.FromBase64String(strDeformatterdata);
            return rsaDeformatter.VerifySignature(hashbyte, seriNumtmp);
        }
        catch (Exception) {
            // Bad Base64, a bad key XML or a verification error all count as a failed registration
            // instead of throwing.
            return false;
        }
    }
    public void CommitRegistData()
    {
        // Nothing is saved or sent unless all four fields are filled.
        if (inputmacid.text =="" || inputusername.text=="" || inputseriaNum.text=="" || inputemail.text =="")
        {
            return;
        }
 
        print("提交");
        // The serial is saved before the upload and whatever its outcome, so the next launch pairs
        // it with a saved signature.
        PlayerPrefs.SetString("SerNum", inputseriaNum.text);
        StartCoroutine(SendUserData());
        // The coroutine runs in the background, so the page changes right away, before the request
        // finishes.
        page1.SetActive(false);
        page2.SetActive(true);
    }
    IEnumerator SendUserData()
    {
       
        WWWForm form = new WWWForm();
        form.AddField("machine_code", macid);                             //硬件编号
        form.AddField("username", inputusername.text);                    //用户姓名
        form.AddField("Email", inputemail.text);                    //邮箱
        form.AddField("serial_number", inputseriaNum.text);                        //序列号
        using (UnityWebRequest www = UnityWebRequest.Post("http://a.example/config/qhj_dg_tz_add", form))
        {
            yield return www.SendWebRequest();

            // A failure is only logged. There is no retry, and the UI has already moved on.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                MyConsole.ConsoleTips("发送成功！");
                Debug.Log("Form upload complete");
            }
        }
    }
}
