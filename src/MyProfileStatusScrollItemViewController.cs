/*
 * Shows one ability row: Set writes the given name and an already formatted value into two labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyProfileStatusScrollItemViewController : MonoBehaviour {
    [SerializeField]
    private Text textStatusName;
    [SerializeField]
    private Text textStatusValue;

    public void Set(string _name, string _value)
    {
        textStatusName.text = _name;
        textStatusValue.text = _value;
    }
}
