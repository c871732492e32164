// PlayerObjectObserver's top, bottom, crouch and abyss detectors, read through IsCheck: a box around a
// transform tested against a layer mask each frame, as in TopDetector. The box sits at boneHead + offset
// (the head for the top detector, the feet for the bottom one, ahead of the feet for the abyss one, ahead
// of the head for the crouch one).
public class Detector : TopDetector
{
}
