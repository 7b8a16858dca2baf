/*
 * Writes the application's version string into the assigned text field at Start.
 */
using UnityEngine;
using TMPro;

public class GameVersionTextSetter : MonoBehaviour
{
    public TMP_Text versionText;

    private void Start()
    {
        versionText.SetText(Application.version);
    }
}
