/*
 * Panel with no behavior of its own. Purchase flows open it as a cooperative panel while an
 * internet check is pending and close it when the check finishes.
 */
using UnityEngine;
using UIManager;
using LocalizeSpace;

public class WaitingPanel : Panel
{

}
