/*
 * Checks a trial period using server time. The time comes from the Date header of an HTTP response
 * and is compared with the trial end fields. Before the end date, Decrypt.isRegist is set true; on
 * or after it, false. This runs in Start, and Decrypt.Start skips its own registration setup while
 * this component is enabled.
 */
using System;
using System.Net;
using UnityEngine;

public class GetWebtime : MonoBehaviour
{
 public int trailyear =2021;
 public int trailmonth = 9;
 public int trailDay = 20;

    // Start is called before the first frame update
    void Start()
    {

        TrialSoftware();
    }

   public void TrialSoftware()
    {
        DateTime dt = GetNetDateTime();

     
        // Compares year, then month, then day. The end day itself already counts as expired.
        if (dt.Year > trailyear || (dt.Year == trailyear && (dt.Month > trailmonth || (dt.Month == trailmonth && dt.Day >= trailDay))))
        {
            MyConsole.ConsoleTips("试用版已经到期！！！！！！！！！！！！！！！！！！！！");
            Decrypt.isRegist = false;
            return;

        }
        Decrypt.isRegist=true;
        MyConsole.ConsoleTips("试用版  有效期至" + trailyear +"年" + trailmonth + "月"  + trailDay +"日"+"    当前时间"  +dt);
        
    }
    /// <summary>
    /// 获取网络时间
    /// </summary>
    /// <returns></returns>
    public  DateTime GetNetDateTime()
    {
        System.Net.WebRequest request = null;
        System.Net.WebResponse response = null;
        System.Net.WebHeaderCollection headerCollection = null;
        string datetime = string.Empty;
        DateTime dateTime = DateTime.MinValue;
        try
        {
            request = System.Net.WebRequest.Create("https://www.microsoft.com");
            // The request is synchronous and runs from Start, so startup can wait up to 3000 ms
            // here.
            request.Timeout = 3000;
            request.Credentials = CredentialCache.DefaultCredentials;
            response = request.GetResponse();
            headerCollection = response.Headers;
            foreach (var h in headerCollection.AllKeys)
            {
                if (h == "Date")
                {
                    // The header text is parsed with Convert.ToDateTime. The value stays
                    // DateTime.MinValue if no Date header is found.
                    dateTime = Convert.ToDateTime(headerCollection[h]);
                }
            }
            return dateTime;
        }
        catch (Exception)
        {
            Debug.LogError("获取网络时间错误");
            MyConsole.ConsoleTips("网络未连接！！！！！！！！！！！！！！！！！！！！");
            Decrypt.isRegist = false;
            // On any failure the local clock is returned, and TrialSoftware then decides the trial
            // state from that value.
            return DateTime.Now;      
        }
        finally
        {
            // Runs after both the success and failure paths, closing the request and response that
            // were created.
            if (request != null)
                request.Abort();
            if (response != null)
                response.Close();
            if (headerCollection != null)
                headerCollection.Clear();
        }
    }
}
