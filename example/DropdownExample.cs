using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

// The layout that DropdownSample is made for: a text, a dropdown without a placeholder, a dropdown
// with one, and a button whose click calls OnButtonClick. Presses the button and gives the text.
internal static class DropdownExample
{
    internal static string Run(int withoutPlaceholderValue, int withPlaceholderValue)
    {
        GameObject sample = Obj("DropdownSample", ui: true);
        TextMeshProUGUI text = (TextMeshProUGUI)Text("Text", sample);
        TMP_Dropdown withoutPlaceholder = Obj("Dropdown", sample, ui: true).Add<TMP_Dropdown>(("value", withoutPlaceholderValue));
        TMP_Dropdown withPlaceholder = Obj("DropdownWithPlaceholder", sample, ui: true).Add<TMP_Dropdown>(("value", withPlaceholderValue));
        DropdownSample dropdownSample = sample.Add<DropdownSample>(("text", text), ("dropdownWithoutPlaceholder", withoutPlaceholder), ("dropdownWithPlaceholder", withPlaceholder));
        Button button = Button("Button", sample, dropdownSample.OnButtonClick);
        Activate(sample);
        button.onClick.Invoke();
        return text.text;
    }
}
