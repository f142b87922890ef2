/*
 * Shows a status message in the Text on this object, reachable from any script through a static
 * call.
 */
using UnityEngine;
using UnityEngine.UI;




public class MyConsole : MonoBehaviour
{
    public static Text consoleText;

    void Awake()
    {
        // Stored in a static, so ConsoleTips needs no reference to this component.
        consoleText = GetComponent<Text>();
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static void ConsoleTips(string str)
    {
        consoleText.text = str ;
    }

   
}
