/*
 * Debug screen for FacebookService. Buttons call methods here to toggle the Profiles and
 * AppRequests sub-panels, fetch and show a profile, post messages, photos and scores, and rebuild
 * two grids from service results. Each row it creates stores its data in Tag and sends button
 * messages back to this object, so ShowProfile and DeleteAppRequest read the data back from the
 * clicked row. Both grid rebuilds first detach and destroy the old children, then add rows and
 * call Reposition.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FacebookDebugPanel : MonoBehaviour
{
	public UILabel IsAppUser;
	public UILabel UID;
	public UILabel Score;
    public UILabel UserName;
	public UIGrid UsersGrid;
	public UIGrid MessageGrid;
	public EX2D_FacebookPhoto Photo;

    public FacebookRankingItem ItemPrefab;
    public FacebookAppRequestsItem AppRequestItemPrefab;

    public GameObject AppRequests;

    public GameObject Profiles;

    public void Start()
    {
        // Both sub-panels start hidden; each Show method makes exactly one of them visible.
        Profiles.SetActive( false );
        AppRequests.SetActive( false );
    }

    public void ShowProfiles()
    {
        Profiles.SetActive( true );
        AppRequests.SetActive( false );
    }

    public void ShowAppRequests()
    {
        Profiles.SetActive( false );
        AppRequests.SetActive( true );
    }

    public void ClseProfiles()
    {
        Profiles.SetActive( false );
    }

    public void ClseAppRequests()
    {
        AppRequests.SetActive( false );
    }
	
    public void MeRequest()
    {
        Debug.Log("MeRequest");
        // A failed request shows nothing.
        Singleton<FacebookService>.GetInstance().GetMyScore( ( obj, stat ) =>
        {
            if ( stat.Success ) ShowUserProfiles( obj );
        }
        );
    }

    public void ShowProfile( GameObject go )
    {
        // go is the ranking row itself; its Tag is the user stored by GetFacebookFriendsProfile.
        FacebookUserScoreData profile = (FacebookUserScoreData)go.GetComponent<FacebookRankingItem>().Tag;
        
        ShowUserProfiles( profile );
    }

    public void ShowUserProfiles( FacebookUserScoreData profile )
    {
        Debug.Log( "[userId]: " + profile.uid.ToString() );
        // Last name comes first, joined to the first name with no space.
        UserName.text               = profile.last_name + profile.first_name;
        UID.text                    = profile.uid.ToString();
        IsAppUser.text              = profile.is_app_user == true ? "YES" : "NO";
        // The photo is reloaded from the user id.
        Photo.Refresh( profile.uid.ToString() );
        Score.text                  = profile.score.ToString();
    }
    public void SendTo()
    {
        Singleton<FacebookService>.GetInstance().PostAppRequest("title","Facebook debug test message.");
    }
	
	
    public void PostToWall()
    {
        Singleton<FacebookService>.GetInstance().PostToWall( "http://www.facebook.com","name","Description","http://upload.wikimedia.org/wikipedia/commons/thumb/b/bc/Bristol.zoo.capybara.arp.jpg/250px-Bristol.zoo.capybara.arp.jpg" );
    }

    public void PostToWall2()
    {
        Singleton<FacebookService>.GetInstance().PostToWall("messages", "http://www.facebook.com", "name", "caption","Description", "http://upload.wikimedia.org/wikipedia/commons/thumb/b/bc/Bristol.zoo.capybara.arp.jpg/250px-Bristol.zoo.capybara.arp.jpg");
    }

    public void PostPhoto()
    {
        ScreenShot shot = new ScreenShot();
        // The current screen is captured and posted with the caption test.
        Singleton<FacebookService>.GetInstance().PostPhoto( "test", shot.Capture() );
    }

    public void PostImageToWall()
    {
    }

    public void Logout()
    {
        Singleton<FacebookService>.GetInstance().Logout();
    }

    public void SetScore( int score )
    {
        Singleton<FacebookService>.GetInstance().PostScore( score,(bool obj) =>
        {
            Debug.Log( "PostScore:" + obj );
        }
        );
    }

    public void FriendsRequest()
    {
        Debug.Log("FriendsRequest");
        // The result goes to GetFacebookFriendsProfile, which rebuilds UsersGrid.
        Singleton<FacebookService>.GetInstance().GetFriendScores( GetFacebookFriendsProfile );
    }

    public void GetFacebookFriendsScore( List<FacebookUserScoreData> profiles )
    {
        Debug.Log( "profiles : " + profiles );
        foreach (FacebookUserScoreData profile in profiles)
        {
            Debug.Log( profile.first_name + "/" + profile.uid + "/" + profile.score);
        }
    }

    public void GetFacebookFriendsProfile( List<FacebookUserScoreData> users, FacebookOperationResult r)
    {
        // Children are collected first so the transform's child list is not changed while it is
        // being walked.
        List<GameObject> list = new List<GameObject>();

        foreach (Transform child in UsersGrid.transform)
        {
            list.Add( child.gameObject );
        }

        foreach (var go in list)
        {
            // Detaching takes the row out of the grid at once; Destroy only takes effect at the
            // end of the frame, so without this Reposition would still lay out the old rows.
            go.transform.parent = null;
            UnityEngine.Object.Destroy( go );
        }

        UsersGrid.Reposition();

        foreach (FacebookUserScoreData user in users)
        {
            Debug.Log( user.first_name + "/UserScore:" + user.score );
        }

        Debug.Log( "order -> " );

        // Only app users are ranked, highest score first, and OrderByDescending keeps equal scores
        // in input order. Example: app users scoring 30 and 80 plus a non-app user scoring 50 give
        // 80 as rank 1 and 30 as rank 2.
        IOrderedEnumerable<FacebookUserScoreData> rank = users.Where( rd => rd.is_app_user ).OrderByDescending( rd => rd.score );

        int i = 0;
        foreach (FacebookUserScoreData user in rank)
        {
            Debug.Log( user.first_name + "/UserScore:" + user.score );
            // i is raised before use, so ranks start at 1.
            ++i;

            FacebookRankingItem item = UnityEngine.Object.Instantiate( ItemPrefab ) as FacebookRankingItem;

            item.Tag = user;
            item.GetComponent<UIButtonMessage>().target = gameObject;

            item.transform.parent = UsersGrid.transform;
            UnityEngine.Object.Destroy( item.GetComponent<UIPanel>() );

            // Reparenting keeps the world transform, so scale and position are reset into the
            // grid's local space before Reposition lays the rows out.
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector2.zero;

            item.No.text = i.ToString();

            item.Refresh( user, true );
        }

        UsersGrid.Reposition();
    }

    public void AppRequest()
    {
        Singleton<FacebookService>.GetInstance().GetAppRequests(OnGetAppRequestsCompleted);
    }

    public void OnGetAppRequestsCompleted( List<FacebookAppRequestData> datas , FacebookOperationResult r)
    {
        List<GameObject> list = new List<GameObject>();

        foreach (Transform child in MessageGrid.transform)
        {
            list.Add( child.gameObject );
        }

        foreach (var go in list)
        {
            go.transform.parent = null;
            UnityEngine.Object.Destroy( go );
        }

        MessageGrid.Reposition();

        // Requests are numbered from 1 in the order the service returned them, with no sorting.
        int i = 0;
        foreach (FacebookAppRequestData data in datas )
        {
            ++i;

            FacebookAppRequestsItem item = UnityEngine.Object.Instantiate( AppRequestItemPrefab ) as FacebookAppRequestsItem;

            item.Tag = data;
            // The row's button sends its message to this panel.
            item.Button.target = gameObject;

            item.transform.parent = MessageGrid.transform;
            UnityEngine.Object.Destroy( item.GetComponent<UIPanel>() );

            item.transform.localScale    = Vector3.one;
            item.transform.localPosition = Vector2.zero;

            item.No.text = i.ToString();

            item.Refresh( data );
        }

        MessageGrid.Reposition();
    }

    public void DeleteAppRequest( GameObject go )
    {
        // go is a child of the row, so the row component and its Tag are found on go's parent.
        FacebookAppRequestData data = (FacebookAppRequestData)go.transform.parent.GetComponent<FacebookAppRequestsItem>().Tag;

        // The row is removed only when the service reports success; on failure it stays listed.
        Singleton<FacebookService>.GetInstance().DeleteAppRequest( data.request_id, (bool obj) =>
        {
            if( obj ) 
            {
                // The row is detached before Destroy so the Reposition below closes the gap in
                // this frame.
                go.transform.parent.parent = null;
                UnityEngine.Object.Destroy( go.transform.parent.gameObject );
                
                MessageGrid.Reposition();
            }
        }
        );
    }
}
