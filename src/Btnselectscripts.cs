using UnityEngine;

public class Btnselectscripts : MonoBehaviour
{
    GameManager gme;
    public Uipiceditor uip;

    bool sele = false;
    // Start is called before the first frame update
    void Start()
    {
        gme = GameObject.FindObjectOfType<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Clicking this object's collider opens the picture editor through the scene's GameManager.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        gme.Clickuipiceditor();
    }
}
