namespace Zalnorel.Global
{
    /// <summary>
    /// Shared references to the montage components; each one registers itself in its Awake.
    /// </summary>
    public static class PC
    {
        public static InputControl In;
        public static MontageController objMontage;
        public static MemoryController objMemoryController;
        public static SceneControl objSceneControl;
        public static ObjInteraction objObjInteraction;
        public static ObjInstanciation objObjInstanciation;
        public static LightConfiguration objLightConfiguration;
        public static GUISubTools objGUISubTools;
    }
}
