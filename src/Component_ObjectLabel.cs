using UnityEngine;

/// <summary>
/// This is an optional root sub component that creates a plane 3d shaded 3d label over the object it's attached to.
/// </summary>
public class Component_ObjectLabel : MonoBehaviour {
    /// <summary>
    /// A gap in world units between the top of the object's bounds and the label.
    /// </summary>
    public const float k_verticalSpacer = 0.05f;
    private Localization_TextObjectToggler m_textObjectToggler;
    public DrawnObject m_owner;

    void Update()
    {
    }

    public string Text
    {
        get
        {
            if (m_textObjectToggler == null)
            {
                GuiManager.ErrorMessage("Null Text Object Toggler in Component_ObjectLabel for text");
                return string.Empty;
            }
            return m_textObjectToggler.GetText();
        }
        set
        {
            if (m_textObjectToggler == null)
                GuiManager.ErrorMessage("Null Text Object Toggler in Component_ObjectLabel for text: " + value);
            else
                m_textObjectToggler.SetText(value, string.Empty, string.Empty);
        }
    }

    public void SetPosition()
    {
        // Throws if the toggler was not found in the prefab; only Text checks it for null.
        GameObject textObject = m_textObjectToggler.gameObject;
        Bounds rootBounds = Globals.GetTotalBounds(m_owner.Root);
        Bounds labelBounds = Globals.GetTotalBounds(textObject);
        float y = rootBounds.max.y + k_verticalSpacer; // calculate correct size, and doesn't seem to work below because meshes off 1 pixel.

        // Placed at the owner's x and z, just above its highest bound.
        textObject.transform.position = new Vector3(m_owner.X, y, m_owner.Z);
        // Reparented after placement so the label follows the owner's animation offsets.
        textObject.transform.parent = m_owner.LocalPositionAnimTarget.transform;
    }


    /// <summary>
    /// Creates the 3d shaded 3d label over drawn object. and 
    /// call this to initialize this. You should not call Set text to initialize this to an empty string because it could look bad due
    /// to the latency of things.
    /// </summary>
    /// <param name="drawnObject"></param>
    public static Component_ObjectLabel Create(DrawnObject drawnObject, string newLabel)
    {
        // The text object is created separately from the owner, so it must be removed through
        // Destroy below.
        Component_ObjectLabel newComponent = drawnObject.gameObject.AddComponent<Component_ObjectLabel>();
        newComponent.m_owner = drawnObject;
        GameObject newTextObject = Globals.CreateFromPrefab("FloatingTextPro_ObjectLabel1");
        newComponent.m_textObjectToggler = newTextObject.GetComponentInChildren<Localization_TextObjectToggler>();
        newComponent.SetLabel(newLabel); // do not inline as this sets up the object correctly!
        newComponent.SetPosition();
        return newComponent;
    }
    public void SetLabel(string newLabel)
    {
    	// Goes through the Text setter, which reports an error and does nothing if the toggler is
    	// missing.
    	Text = newLabel;
    }
    public void Destroy()
    {
        Destroy(m_textObjectToggler.gameObject);
        Destroy(this);
    }

    public SaveData_ObjectLabelComponent GetSaveDataObject()
    {
        SaveData_ObjectLabelComponent newSaveData = new SaveData_ObjectLabelComponent();
        // Saves the text from the toggler, which is empty if the toggler is missing.
        newSaveData.m_labelText = Text;
        return newSaveData;
    }
}
