/*
 * Tracks whether a switchable object is raised and shows that state. Raised objects get the
 * visible tint, and lowered ones get the hidden tint, or the grey tint when Linked is set. Raising
 * starts a 0.5 cooldown timer: Cooled reports when it has run out, Cool ends it at once, and
 * Update stops it after that. Objects start lowered and hidden.
 */
using UnityEngine;

public class UpDown : MonoBehaviour
{
   bool up;
   bool linked;

   Entity entityComponent;
   Vector2 linkPosition = Vector2.zero;

   Timer upCoolDownTimer = new Timer(0.5f);

   public bool Up
   {
      get { return up; }
   }

   public bool Cooled
   {
      get { return upCoolDownTimer.ExceedsLimit(false); }
   }

   public bool Linked
   {
      get { return linked; }
      set { linked = value; }
   }

   public Vector2 LinkPosition
   {
      get { return linkPosition; }
      set { linkPosition = value; }
   }

   void Awake()
   {
      entityComponent = GetComponent<Entity>();
      entityComponent.MakeHidden( false );

      upCoolDownTimer.Initialize();
      upCoolDownTimer.SetStart( false );
   }

   void Update()
   {
      if ( upCoolDownTimer.ExceedsLimit(false) )
      {
         upCoolDownTimer.SetStart( false );
      }
   }

   void OnDestroy()
   {
      upCoolDownTimer.Remove();
   }

   public void Cool()
   {
      upCoolDownTimer.SetTime( upCoolDownTimer.GetLimit() );
   }

   public void SignalUp()
   {
      up = true;
      upCoolDownTimer.Reset();
      upCoolDownTimer.SetStart( true );
      entityComponent.MakeVisible();
   }

   public void SignalDown()
   {
      up = false;
      if ( linked )
      {
         entityComponent.MakeHidden(true);
      }
      else
      {
         entityComponent.MakeHidden( false );
      }
   }

   /// <summary>
   /// Toggles the state with the same effects as SignalUp or SignalDown; Button.SignalPress uses
   /// it.
   /// </summary>
   public void SignalUpDown()
   {
      if ( up )
      {
         up = false;
         if ( linked )
         {
            entityComponent.MakeHidden( true );
         }
         else
         {
            entityComponent.MakeHidden( false );
         }
      }
      else
      {
         up = true;
         upCoolDownTimer.Reset();
         upCoolDownTimer.SetStart( true );
         entityComponent.MakeVisible();
      }
   }
}
