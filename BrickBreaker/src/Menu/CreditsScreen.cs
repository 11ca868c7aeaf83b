namespace BrickBreaker.Menu {
	/// <summary>
	/// Credits screen, opened from Help &amp; Options; laid out as the controls screen, and Back
	/// likewise returns to Help &amp; Options.
	/// </summary>
	public class CreditsScreen : ControlsScreen {
		public CreditsScreen() : base("Credits", "Menu/credits") {
		}
	}
}
