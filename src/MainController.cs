/// <summary>
/// Callbacks around active-screen changes, model wake-up and GUI refresh.
/// </summary>
public interface MainController
{
	void ActiveScreenWillChange(DisplayScreen screen); 
	void ActiveScreenDidChange(DisplayScreen screen);
	void ModelDidFinishAwake();
	void RefreshGUI();
}
