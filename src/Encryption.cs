/*
 * A signing and checking tool that pairs with Decrypt. Both keys are loaded at Start. The encrypt
 * button MD5-hashes the text of the two input fields joined together, signs it with the private
 * key, and puts the Base64 signature in txtmi. The decrypt button checks txtmi against the same
 * text with the public key and writes True or False to outcome. For Decrypt to accept a code,
 * inputEncry must hold the device identifier and inputSerialeNum the serial, because Decrypt
 * hashes that same concatenation.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

public class Encryption : MonoBehaviour
{
    public InputField inputEncry;            //需要加密的数据
    public InputField inputSerialeNum;            //需要加密的数据
    public InputField txtmi;                //密文显示框
    public Button jiami;                 //加密按钮
    public Button jiemi;                 //解密按钮
    public Text outcome;               //结果,仅仅用来判断
    private string Keyprivate;                   //私钥(Xml格式)
    private string Keypublic;                    //公钥(Xml格式)


    // Start is called before the first frame update
    void Start()
    {
        string strat = Application.streamingAssetsPath;
        // File.ReadAllText throws if a key file is missing, and then no listeners are attached.
        Keyprivate = File.ReadAllText(strat + "/privateKey.xml");
        Keypublic = File.ReadAllText(strat + "/publicKey.xml");
        // Shared by both click handlers and rebuilt on every click, so each click uses the current
        // field text.
        string source;
        jiami.onClick.AddListener(() =>{
            source = inputEncry.text + inputSerialeNum.text;
            // Signing takes the raw digest bytes from GetHash. Verification takes the Base64 form
            // from GetHashstr. Both are the same MD5 digest.
            string signatureFormatterstr = SignatureFormatter(Keyprivate, GetHash(source));
            txtmi.text = signatureFormatterstr;
        });
        jiemi.onClick.AddListener(() =>  {
            source = inputEncry.text + inputSerialeNum.text;
            bool sigbool = SignatureDeformatter(Keypublic, GetHashstr(source), txtmi.text);
            print(source);
            outcome.text = sigbool.ToString();
            print("b             " + sigbool.ToString());
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
    // 区别：
    //  哈希算法：不可逆运算，结果为固定长度，结果依赖于每一位。目前消息签名会首先选哈希摘要算法，然后使用公钥还是签名消息码，其目的也是为了安全性。
    // 因为RSA加密有一个缺点就是：加密的时间比较长，而且数据量越大加密的时间越长。哈希转换(Hash Function)它是一个压缩映射算法，该算法是就密码学中的基础之一。而且转换后的信息签名一但加密之后会存储起来作为以后的验证信息，刚才说了要经过数据量较小的信息转换后再加密！这样不但可以缩短加密时间而且更能保证数据的真正含义没有被改变！



    //通过将要验证的信息使用哈希算法转换为固定大小的数据摘要，然后用自己的私钥加密这个数据摘要，生成的就是信息的签名。
    /// <summary>
    /// 哈希(Hash Function)函数可以应用到很多领域，它最主要的用途是信息验证。
    /// MD5（128位）  SHA-1(160位) 哈希(Hash Function)算法代表着把一个二进制的数据串通过这种算法转换为另外一个固定大小的值。那么转换后的值与原始数据之间就一一映射成对应的关系，也以为这任何方法都没有办法将转换后的值变为原始数据（除非穷举法）
    /// </summary>
    /// <param name="strSource">需要验证的源数据</param>
    /// <returns>Hash内容</returns>
    public byte[] GetHash(string strSource)
    {
        try
        {
            HashAlgorithm rsa = System.Security.Cryptography.HashAlgorithm.Create("MD5"); //选择哈希算法，有MD5（128位）  和 SHA-1(160位) 两种方式可选   

            byte[] myByte = System.Text.Encoding.ASCII.GetBytes(strSource);//把数据转换成二进制字符串数据

            byte[] data = rsa.ComputeHash(myByte);//Hash值
            String strHashbyte = System.Convert.ToBase64String(data);//转成字符串，以备显示
            print("Hash          " + strHashbyte);
            // Returns the raw 16-byte digest. The Base64 form is only printed.
            return data;
        }
        catch (Exception)
        {

            throw;
        }
    }
    public string GetHashstr(string strsource)
    {
        try
        {
            HashAlgorithm rsa = System.Security.Cryptography.HashAlgorithm.Create("MD5"); //选择哈希算法，有MD5（128位）  和 SHA-1(160位) 两种方式可选   

            byte[] myByte = System.Text.Encoding.ASCII.GetBytes(strsource);//把数据转换成二进制字符串数据

            byte[] data = rsa.ComputeHash(myByte);//Hash值
            // Same digest as GetHash, returned as Base64 because SignatureDeformatter decodes its
            // hash argument from Base64.
            return System.Convert.ToBase64String(data);//转成字符串，以备显示
        }
        catch (Exception)
        {

            throw;
        }
    }
    /// <summary>
    /// 将Hash加密（数字签名）
    /// </summary>
    /// <param name="strKeyprivate">私钥</param>
    /// <param name="HashbyteSignature">二进制Hash值</param>
    /// <returns>数字签名</returns>
    public string SignatureFormatter(string strKeyprivate, byte[] HashbyteSignature)
    {
        try
        {
            RSACryptoServiceProvider myRsa = new RSACryptoServiceProvider();

            myRsa.FromXmlString(strKeyprivate);//载入私钥 

            RSAPKCS1SignatureFormatter f = new RSAPKCS1SignatureFormatter(myRsa);
            f.SetHashAlgorithm("MD5");
            // The hash must already be an MD5 digest. The signature length equals the key modulus
            // size in bytes.
            byte[] SignedHashValue = f.CreateSignature(HashbyteSignature);

            string str = System.Convert.ToBase64String(SignedHashValue);
            print(str);
            outcome.text = "签名成功";
            return str;
        }
        catch (Exception)
        {
            outcome.text = "签名失败";
            // Shows the failure and then rethrows, so the exception still reaches the click
            // handler and txtmi is not updated.
            throw;
        }
    }

    /// <summary>
    /// 数字签名的反格式化（签名确认）
    /// </summary>
    /// <param name="strkeypublic">公钥</param>
    /// <param name="strHashbyteDoformatter">Hash签名</param>
    /// <param name="strDeformatterdata"></param>
    /// <returns></returns>
    public bool SignatureDeformatter(string strkeypublic, string strHashbyteDoformatter, string strDeformatterdata)
    {
        try
        {
            print("验签");
            byte[] hashbyte;
            //将Hash编码（字符串转成二进制数据）
            hashbyte = System.Convert.FromBase64String(strHashbyteDoformatter);

            RSACryptoServiceProvider rsaKey = new RSACryptoServiceProvider();
            rsaKey.FromXmlString(strkeypublic);//载入公钥

            RSAPKCS1SignatureDeformatter rsaDeformatter = new RSAPKCS1SignatureDeformatter(rsaKey);
            rsaDeformatter.SetHashAlgorithm("MD5");
            byte[] seriNumtmp;
            //将Hash编码（字符串转成二进制数据）
            seriNumtmp = System.Convert.FromBase64String(strDeformatterdata);
            // True only when the signature matches this digest under this public key.
            if (rsaDeformatter.VerifySignature(hashbyte, seriNumtmp))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception)
        {
            print("cuowu");
            // Any exception, such as bad Base64 in txtmi or a bad key, is reported as a false
            // result.
            return false;
        }
    }
}
