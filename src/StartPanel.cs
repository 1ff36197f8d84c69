/*
 * Closes like any panel, then raises OnStartPanelClose, so listeners run after the panel is
 * hidden.
 */
using UnityEngine.Events;

namespace game
{
    public class StartPanel : Panel
    {
        public UnityEvent OnStartPanelClose = new UnityEvent();

        public override void Close()
        {
            base.Close();
            OnStartPanelClose.Invoke();
        }
    }
}
