public partial class ErrorPromptTextManager
{
	// Clearing the text makes Update stop the display timer and fade the prompt out.
	public void DisableErrorText () {

		this.errorPromptText.text = "";
	}
}
