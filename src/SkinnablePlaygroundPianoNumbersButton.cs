public class SkinnablePlaygroundPianoNumbersButton : SkinnablePlaygroundGameButton {
    public override void OnClick(){
        // The piano mode is set before base.OnClick, which notifies the controller that loads the
        // scene, so the piano starts in numbers mode.
        MagicPianoGameController.SetInitialPianoMode(MagicPianoGameController.MagicPianoMode.NUMBERS);
		base.OnClick();
	}
}
