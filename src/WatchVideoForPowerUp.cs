/*
 * A popup that forwards confirm and cancel presses to the callbacks stored by Initialise; a press
 * before Initialise, or with a null callback, does nothing.
 */
using Core.Utils;
using System;

public class WatchVideoForPowerUp : PopupBase
{
    private Action m_confirmCallback;
    private Action m_cancelCallback;

    public void Initialise(Action confirmCallback, Action cancelCallback)
    {
        m_confirmCallback = confirmCallback;
        m_cancelCallback = cancelCallback;
    }

    public void OnCancelPressed()
    {
        if (m_cancelCallback != null)
            m_cancelCallback();
    }

    public void OnConfirmPressed()
    {
        if (m_confirmCallback != null)
            m_confirmCallback();
    }
}
