/*
 * Handles key presses and taps on the Advanced menu. Arrow keys and taps become a target button
 * name, which is looked up in the menu's control matrix under current button + target to find the
 * next button. When that next button is Back or Rate, it is activated instead of moved to. Back
 * returns to the main menu only from NoLoad, and Rate opens the Rate menu only while its button is
 * enabled. Moves and activations act only while the Advanced menu is current.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CommandModule
{
	/// <summary>
	/// Events of the Advanced menu: moves between RampUp, Hold, RampDown and NoLoad along the menu's
	/// "current + target" control matrix.
	/// </summary>
	internal class EVENT_Advanced : EVENT_Base
	{
		public EVENT_Advanced( SYS_Display DSP ) : base( )
		{
			this.DSP = DSP;
		}
		#region EVENT STUFF
		public override void KeyUp (object sender, KeyEventArgs e)
		{
		}
		public override void KeyDown ( object sender, KeyEventArgs e )
		{
			switch ( e.KeyCode )
			{
				case Keys.Return:
					activate_BackButton( );
					// Only Return is marked handled; the arrow keys and Execute are left
					// unhandled.
					e.Handled = true;
					break;
				case Keys.Execute:
					activate_RateButton( );
					break;
				case Keys.Up:
					moveTo( "Button_RampUp" );
					break;
				case Keys.Left:
					moveTo( "Button_Hold" );
					break;
				case Keys.Down:
					moveTo( "Button_RampDown" );
					break;
				case Keys.Right:
					moveTo( "Button_NoLoad" );
					break;
			}
		}
		public void MouseClick ( object sender, MouseEventArgs e )
		{
			switch ( ( ( PictureBox ) sender).Name )
			{
				case "Button_Snap":
					MENU_Base.snapButtonPressed( );
					break;
				default:
					// Any button other than Snap is treated as a target of the matrix, like an
					// arrow key.
					moveTo( ( ( PictureBox ) sender).Name );
					break;
			}
		}
		#endregion

		#region NAV BUTTONS
		// Follows the control matrix from the current button towards the target
		private void moveTo( string target )
		{
			if ( DSP.currentMenu == DSP.menuAdvanced )
			{
				// Example: with Button_Hold current and the Up key, the lookup key is
				// "Button_HoldButton_RampUp". Its value indexes mainForm.Controls, and that
				// control's Name becomes the next button.
				string next = DSP.mainForm.Controls [ DSP.menuAdvanced.controlMatrix [ DSP.menuAdvanced.currentButton + target ] ].Name;
				switch ( next )
				{
					case "Button_Back":
						activate_BackButton( );
						break;
					case "Button_Rate":
						activate_RateButton( );
						break;
					default:
						// Moving onto the button that is already current does nothing: the cursor
						// is not redrawn and no sound plays.
						if ( next != DSP.menuAdvanced.currentButton )
						{
							DSP.menuAdvanced.currentButton = next;
							DSP.moveMenuCursor( );
							Sound.Play( Sound.WAV_KeyPress1, ( PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME ) );
						}
						break;
				}
			}
		}

		private void activate_BackButton( )
		{
			// Back leaves only from NoLoad, so Return on any other button does nothing.
			if ( DSP.currentMenu == DSP.menuAdvanced && DSP.menuAdvanced.currentButton == "Button_NoLoad" )
			{
				DSP.currentMenu.setBackButton( true );
				DSP.currentMenu.activateMenu( DSP.menuMain );
			}
		}
		private void activate_RateButton( )
		{
			if ( DSP.currentMenu == DSP.menuAdvanced && DSP.mainForm.Controls [ DSP.currentMenu.controlMatrix [ "Button_Rate" ] ].Enabled )
			{
				PictureBox actionButton = ( PictureBox ) DSP.mainForm.Controls [ DSP.currentMenu.controlMatrix [ "Button_Rate" ] ];
				// The old image is disposed before the pressed image replaces it. Refresh draws
				// the new image before the Rate menu is activated.
				actionButton.Image.Dispose( );
				actionButton.Image = SYS_Display.imageResource( "PIC_BUTTON_Advanced_Rate_DOWN" );
				actionButton.Refresh( );
				Sound.Play( Sound.WAV_KeyPress1, ( PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME ) );
				DSP.currentMenu.activateMenu( DSP.menuRate );
			}
		}
		#endregion

		#region INITIALISE
		public void initialise()
		{
			DSP.menuAdvanced.enteredFromMain = true;
		}
		#endregion
	}
}
