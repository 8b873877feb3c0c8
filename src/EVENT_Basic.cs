/*
 * Translates key presses and picture-box clicks on the basic screen into menu actions on the
 * shared SYS_Display passed to the constructor. Arrow keys and the state button advance the basic
 * menu's position and move the cursor. Return and the back button return to the main menu, but
 * only from the load-off position. Execute or the rate button opens the rate menu. initialise sets
 * the position to LoadOffStart and requests the noLoad mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HWND = System.IntPtr;
using HMQUEUE = System.IntPtr;

namespace CommandModule
{
	/// <summary>
	/// Summary description for EVENT_Basic.
	/// </summary>
	internal class EVENT_Basic : EVENT_Base
	{
		/// <summary>
		/// Set by the first arrow key and cleared by any KeyUp, so a held arrow advances the state
		/// only once.
		/// </summary>
		private bool keyDown;
		public EVENT_Basic( SYS_Display DSP ) : base( )
		{
			this.DSP = DSP;
		}
		#region EVENT STUFF
		public override void KeyUp (object sender, KeyEventArgs e)
		{
			keyDown = false;
		}
		public override void KeyDown ( object sender, KeyEventArgs e )
		{
			switch ( e.KeyCode )
			{
				case Keys.Return:
					activate_BackButton( );
					e.Handled = true;
					break;
				case Keys.Execute:
					activate_RateButton( );
					break;
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					if ( !keyDown)
					{
						keyDown = true;
						activate_StateButton( );
					}
					break;
				case Keys.Select:
				case Keys.Print:
					break;
			}
		}
		public void MouseClick ( object sender, EventArgs e )
		{
			switch ( ( ( PictureBox ) sender).Name )
			{
				case "Button_Back":
					activate_BackButton( );
					break;
				case "Button_Rate":
					activate_RateButton( );
					break;
				case "Button_State":
					activate_StateButton( );
					break;
				case "Button_Snap":
					MENU_Base.snapButtonPressed( );
					break;
			}
		}
		#endregion

		#region NAV BUTTONS
		private void activate_StateButton( )
		{
			// Positions cycle: below 5 the next enum value is taken; from 5 on, the position wraps
			// to LoadHoldStart and the state timer restarts from 0.
			if ( ( int ) DSP.menuBasic.menuPosition < 5 )
			{
				DSP.menuBasic.menuPosition = ( MENU_Basic.MENU_POSITION ) ( ( int ) DSP.menuBasic.menuPosition + 1 );
			}
			else
			{
				DSP.menuBasic.menuPosition = MENU_Basic.MENU_POSITION.LoadHoldStart;
				DSP.menuBasic.StatusButtonStateTimer = 0;
			}
			DSP.moveMenuCursor( );
			Sound.Play( Sound.WAV_KeyPress1, ( PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME ) );
		}

		private void activate_BackButton( )
		{
			if ( DSP.currentMenu == DSP.menuBasic && DSP.menuBasic.menuPosition == MENU_Basic.MENU_POSITION.LoadOffStart )
			{
				DSP.currentMenu.setBackButton( true );
				DSP.currentMenu.activateMenu( DSP.menuMain );
			}
		}
		private void activate_RateButton( )
		{
			if ( DSP.currentMenu == DSP.menuBasic )
			{
			// The rate menu opens only in Normal or Unknown shootout mode; in any other mode the
			// press has no effect.
			if (SYS_Data.DState.PC_ShootoutMode == SYS_PCShootoutMode.Normal || SYS_Data.DState.PC_ShootoutMode == SYS_PCShootoutMode.Unknown)
			{
				PictureBox actionButton = ( PictureBox ) DSP.mainForm.Controls [ DSP.currentMenu.controlMatrix [ "Button_Rate" ] ];
				actionButton.Image.Dispose( );
				actionButton.Image = SYS_Display.imageResource( "PIC_BUTTON_Basic_Rate_DOWN" );
				actionButton.Refresh( );
				Sound.Play( Sound.WAV_KeyPress1, ( PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME ) );
				DSP.currentMenu.activateMenu( DSP.menuRate );
			}
			}
		}
		#endregion

		#region INITIALISE

		public void initialise()
		{
			// Starting at LoadOffStart leaves the position at the one where the back button can
			// leave the screen.
			SYS_Data.CMS.requestedMode.Mode = UNITS_Mode.noLoad;
			DSP.menuBasic.menuPosition = MENU_Basic.MENU_POSITION.LoadOffStart;
		}
		#endregion
	}
}
