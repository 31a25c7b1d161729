/*
 * Base for UI panels: AutoSetGoProperty binds public ui_ fields by name and then calls
 * AddListener, and OnDestroy calls RemoveListener.
 */
using UnityEngine;

public class UIBhvr : MonoBehaviour {
    protected virtual void Awake() { }

    protected virtual void Start() { }
    protected virtual void AddListener() { }
    protected virtual void RemoveListener() { }
    protected virtual void OnDestroy() {
        RemoveListener();
    }

    protected void AutoSetGoProperty(Component view) {
        var type_view = view.GetType();
        var fields = type_view.GetFields();
        foreach (var field in fields) {
            // A field ui_Btn_Back of type Button is looked up with ToolsEx.FindScriptInChild by
            // its type and the name Btn_Back; a field with no match is logged and left unset.
            if (field.Name.Contains("ui_")) {
                var res = ToolsEx.FindScriptInChild(this.gameObject, field.FieldType, field.Name.Replace("ui_", string.Empty));
                if (res == null) {
                    Debug.LogError(field.Name + ". is not find in " + type_view.Name);
                }
                else {
                    field.SetValue(view, res);
                }
            }
        }
        AddListener();
    }
}
