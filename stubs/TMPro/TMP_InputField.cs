// Stand-in for TextMeshPro's TMP_InputField: the same text field as Unity UI's InputField.
namespace TMPro
{
    public class TMP_InputField : UnityEngine.UI.InputField
    {
    }
}
