// The game's own Detector (missing from the sources), written from its callers: PlayerObjectObserver's
// top, bottom, crouch and abyss detectors, read through IsCheck. TopDetector.cs already is exactly that
// (a box around a transform tested against a layer mask each frame), so Detector is that class rather
// than a second copy: the box sits at boneHead + offset (the head for the top detector, the feet for
// the bottom one, ahead of the feet for the abyss one, ahead of the head for the crouch one).
public class Detector : TopDetector
{
}
