/// <summary>
/// Static publish/subscribe hub through which the other managers signal design, layer, loading and
/// data events without references to each other. Each event has its own delegate type with no
/// arguments, plus an Exec method that invokes it only when at least one handler is attached, so
/// raising an event nobody listens to does nothing. Subscribers attach with += and should detach
/// with -=, as GameManager does in OnDestroy, because static events keep their handlers, and the
/// objects behind them, alive across scene loads. Handlers run synchronously in subscription order
/// inside the Exec call, so a handler that throws stops the handlers after it.
/// </summary>
public class EventsManager
{
    public delegate void ServerDataLoad();
	public static event ServerDataLoad OnServerDataLoaded;
	public static void ExecServerDataLoad()
	{
		if(OnServerDataLoaded != null)
			OnServerDataLoaded();
	}

    public delegate void WGDataLoad();
	public static event WGDataLoad OnWGDataLoaded;
	public static void ExecWGDataLoaded()
	{
		if(OnWGDataLoaded != null)
			OnWGDataLoaded();
	}

    public delegate void LayerPressed();
    public static event LayerPressed OnLayerPressed;
    public static void ExecOnLayerPressed()
    {
        if (OnLayerPressed != null)
            OnLayerPressed();
    }

    public delegate void LayerLoaded();
	public static event LayerLoaded OnLayerLoaded;
	public static void ExecOnLayerLoaded()
	{
		if(OnLayerLoaded != null)
			OnLayerLoaded();
	}

    public delegate void LayerPopup();
    public static event LayerPopup OnLayerPopup;
    public static void ExecOnLayerPopup()
    {
        if (OnLayerPopup != null)
            OnLayerPopup();
    }

    public delegate void TextInputPopup();
    public static event TextInputPopup OnTextInputPopup;
    public static void ExecOnTextInputPopup()
    {
        if (OnTextInputPopup != null)
            OnTextInputPopup();
    }

    public delegate void LayerDelete();
    public static event LayerDelete OnLayerDelete;
    public static void ExecOnLayerDelete()
    {
        if (OnLayerDelete != null)
            OnLayerDelete();
    }

    public delegate void LoadingAnimationEnd();
    public static event LoadingAnimationEnd OnLoadingAnimationEnd;
    public static void ExecOnLoadingAnimationEnd()
    {
        if (OnLoadingAnimationEnd != null)
            OnLoadingAnimationEnd();
    }

    public delegate void BodypartPressed();
    public static event BodypartPressed OnBodypartPressed;
    public static void ExecOnBodypartPressed()
    {
        if (OnBodypartPressed != null)
            OnBodypartPressed();
    }

    public delegate void Rotate();
    public static event Rotate OnRotate;
    public static void ExecOnRotate()
    {
        if (OnRotate != null)
            OnRotate();
    }

    public delegate void MoveHorizontal();
    public static event MoveHorizontal OnMoveHorizontal;
    public static void ExecOnMoveHorizontal()
    {
        if (OnMoveHorizontal != null)
            OnMoveHorizontal();
    }

    public delegate void MoveVertical();
    public static event MoveVertical OnMoveVertical;
    public static void ExecOnMoveVertical()
    {
        if (OnMoveVertical != null)
            OnMoveVertical();
    }

    public delegate void ScaleHorizontal();
    public static event ScaleHorizontal OnScaleHorizontal;
    public static void ExecOnScaleHorizontal()
    {
        if (OnScaleHorizontal != null)
            OnScaleHorizontal();
    }

    public delegate void ScaleVertical();
    public static event ScaleVertical OnScaleVertical;
    public static void ExecOnScaleVertical()
    {
        if (OnScaleVertical != null)
            OnScaleVertical();
    }

    public delegate void LayerTextEdit();
    public static event LayerTextEdit OnLayerTextEdit;
    public static void ExecOnLayerTextEdit()
    {
        if (OnLayerTextEdit != null)
            OnLayerTextEdit();
    }

    public delegate void NumberFontChanged();
    public static event NumberFontChanged OnNumberFontChanged;
    public static void ExecOnNumberFontChanged()
    {
        if (OnNumberFontChanged != null)
            OnNumberFontChanged();
    }

    public delegate void NameFontChanged();
    public static event NameFontChanged OnNameFontChanged;
    public static void ExecOnNameFontChanged()
    {
        if (OnNameFontChanged != null)
            OnNameFontChanged();
    }

    public delegate void SaveData();
    public static event SaveData OnSaveData;
    public static void ExecOnSaveData()
    {
        if (OnSaveData != null)
            OnSaveData();
    }

    public delegate void LoadData();
    public static event LoadData OnLoadData;
    public static void ExecOnLoadData()
    {
        if (OnLoadData != null)
            OnLoadData();
    }

    public delegate void LoadLayerData();
    public static event LoadLayerData OnLoadLayerData;
    public static void ExecOnLoadLayerData()
    {
        if (OnLoadLayerData != null)
            OnLoadLayerData();
    }

    public delegate void LayerColorChange();
    public static event LayerColorChange OnLayerColorChange;
    public static void ExecOnLayerColorChange()
    {
        if (OnLayerColorChange != null)
            OnLayerColorChange();
    }

    public delegate void LayerFontChange();
    public static event LayerFontChange OnLayerFontChange;
    public static void ExecOnLayerFontChange()
    {
        if (OnLayerFontChange != null)
            OnLayerFontChange();
    }

    public delegate void LayerOutlineChange();
    public static event LayerOutlineChange OnLayerOutlineChange;
    public static void ExecOnLayerOutlineChange()
    {
        if (OnLayerOutlineChange != null)
            OnLayerOutlineChange();
    }

    public delegate void LayerCurveChange();
    public static event LayerCurveChange OnLayerCurveChange;
    public static void ExecOnLayerCurveChange()
    {
        if (OnLayerCurveChange != null)
            OnLayerCurveChange();
    }

    public delegate void Default();
    public static event Default OnDefault;
    public static void ExecOnDefault()
    {
        if (OnDefault != null)
            OnDefault();
    }

    public delegate void SaveColorState();
	public static event SaveColorState OnSaveColorState;
	public static void ExecOnSaveColorState()
	{
		if(OnSaveColorState != null)
			OnSaveColorState();
	}
}
