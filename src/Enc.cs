/*
 * Creates a new RSA key pair on Start and writes the private and public keys as XML into streaming
 * assets, replacing any files already there. Decrypt and Encryption read these files. Two static
 * helpers encrypt and decrypt bytes with a key given as XML.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Timers;
using UnityEngine.Networking;
using System.Security.Cryptography.X509Certificates;

public class Enc : MonoBehaviour
{
    void Start()
{
        // Each run replaces both files, so signatures made with an earlier private key no longer
        // verify against the new public key.
        GenerateKeys();
        string path = Application.streamingAssetsPath;
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
        /// 公钥加密
        /// </summary>
        /// <param name="publickey">公钥</param>
        /// <param name="data">要加密的byte数据</param>
        /// <returns></returns>
        public static byte[] RSAEncrypt(string publickey, byte[] data)
        {
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
            provider.FromXmlString(publickey);//载入公钥
            // Passing false selects PKCS#1 v1.5 padding instead of OAEP. The data must be at least
            // 11 bytes shorter than the key modulus.
            return provider.Encrypt(data, false);//对数据加密
        }

        /// <summary>
        /// 私钥解密
        /// </summary>
        /// <param name="privatekey">私钥</param>
        /// <param name="data">要解密的byte数据</param>
        /// <returns></returns>
        public static byte[] RSADecrypt(string privatekey, byte[] data)
        {
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
            provider.FromXmlString(privatekey);//载入私钥
            return provider.Decrypt(data, false);//对数据解密
        }



    /// <summary>
    /// 获取密钥对
    /// </summary>
    public static void GenerateKeys()
    {
        //计算机随机数生成器 -- 生成秘钥对
        print("11");
        RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
        // Passing true includes the private parameters. Only the false call below gives a
        // public-only key.
        string privatekey = provider.ToXmlString(true);//私钥为true，公钥为false,RSA允许的最大明文限制与加密填充有关，加密后的长度与填充无关，因此签名数据要尽可能小

        string publickey = provider.ToXmlString(false);

        string path = Application.streamingAssetsPath;
        File.WriteAllText(path+ "/privateKey.xml"  ,privatekey);//写入   
        File.WriteAllText(path + "/publicKey.xml", publickey);//写入   
    }
}
