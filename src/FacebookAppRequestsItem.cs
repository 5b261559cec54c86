/*
 * Row view for one app request; Refresh copies only the message text, while the number and Tag are
 * set by the panel that creates it.
 */
using UnityEngine;

public class FacebookAppRequestsItem : MonoBehaviour
{
    public UILabel No;
    public UILabel Message;
    public UIButtonMessage Button;
    public System.Object Tag;

    public void Refresh( FacebookAppRequestData data )
    {
        Message.text            =   data.message;
    }
}
