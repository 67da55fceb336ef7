/*
 * Floating score label that rises and fades. SetScoreBubble places it, sets its text and picks its
 * shadow colour. After that, each physics step pushes it upward with a growing force while it
 * fades and shrinks, and it is destroyed three seconds after Start.
 */
using UnityEngine;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class ScoreBubbleScript : MonoBehaviour
{
    private float force = 30;
    private float scale = 1.0f;
    private float alpha = 1.0f;
    private int modifier = 10;

    void Start()
    {

        Destroy(gameObject, 3);
    }

    void FixedUpdate()
    {

        // The text reaches full transparency after 1.5 seconds, well before the object is
        // destroyed.
        alpha -= Time.deltaTime / 1.5f;
        if (alpha < 0) alpha = 0;

        // The modifier grows by 3 each step, so the upward force grows faster each step and the
        // bubble accelerates.
        modifier += 3;
        force += Time.deltaTime * modifier;

        GetComponent<Rigidbody2D>().AddForce(new Vector2(0, force));
        gameObject.GetComponent<EasyFontTextMesh>().SetColor(new Color(1, 1, 1, alpha));

        Color newColor = gameObject.GetComponent<EasyFontTextMesh>().ShadowColor;
        // The shadow fades along with the text but stays at half its alpha.
        newColor.a = alpha / 2;
        gameObject.GetComponent<EasyFontTextMesh>().ShadowColor = newColor;

        // The scale shrinks by 0.1 per second, so it is about 0.7 when the object is destroyed.
        scale -= Time.deltaTime / 10;
        if (scale < 0) scale = 0;
        gameObject.transform.localScale = new Vector3(scale, scale, scale);

    }

    public void SetScoreBubble(int score, Vector3 pos)
    {
        // A negative score gets a red shadow; zero or a positive score gets a blue one.
        if (score < 0)
        {
            gameObject.GetComponent<EasyFontTextMesh>().ShadowColor = Color.red;
        }
        else
        {
            gameObject.GetComponent<EasyFontTextMesh>().ShadowColor = Color.blue;
        }
        transform.position = pos;

        // Example: 12345 becomes "12,345", grouped and with no decimals, whatever the device
        // culture.
        gameObject.GetComponent<EasyFontTextMesh>().Text = score.ToString("N0",
                   CultureInfo.InvariantCulture);
    }
}
