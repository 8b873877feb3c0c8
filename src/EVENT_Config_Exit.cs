/*
 * Handles input on the config exit screen, which has navigation buttons to three setup menus and a
 * keypad that builds an input string held in the display's menuConfig_Exit. Arrow keys move the
 * current button through neighbour names in the menu's controlMatrix, Execute clicks the current
 * button, and MouseClick dispatches by picture-box name. Keypad presses append to the string
 * through addCharacter, which also resizes the input label and redraws the previously pressed key.
 * OK either exits the program or, with a longer entry, stores a new address and reopens
 * communications. Each private handler first checks that menuConfig_Exit is the current menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HWND = System.IntPtr;
using HMQUEUE = System.IntPtr;
using OpenNETCF.Net.NetworkInformation;

namespace CommandModule
{
	/// <summary>
	/// Summary description for EVENT_Config_Exit.
	/// </summary>
	internal class EVENT_Config_Exit : EVENT_Base
	{
		public EVENT_Config_Exit( SYS_Display DSP ) : base( )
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
					e.Handled = true;
					break;
				case Keys.Left:
					processMoveButton( "Left" );
					e.Handled = true;
					break;
				case Keys.Up:
					processMoveButton( "Up" );
					e.Handled = true;
					break;
				case Keys.Right:
					processMoveButton( "Right" );
					e.Handled = true;
					break;
				case Keys.Down:
					processMoveButton( "Down" );
					e.Handled = true;
					break;
				case Keys.Select:
				case Keys.Print:
					break;
				case Keys.Execute:
					// Execute acts as a click on whichever button the cursor is on, so keypad
					// entry also works from the keys.
					MouseClick( DSP.menuConfig_Exit.currentButton, new EventArgs( ) );
					e.Handled = true;
					break;
			}
		}
		private void processMoveButton( string buttonDirection )
		{
			if ( DSP.currentMenu == DSP.menuConfig_Exit )
			{
				// The neighbour is found by appending the direction to the button's name:
				// Button_NavKey1 with Left looks up Button_NavKey1Left in controlMatrix, and that
				// value indexes mainForm.Controls.
				DSP.menuConfig_Exit.currentButton = ( PictureBox ) DSP.mainForm.Controls [ DSP.currentMenu.controlMatrix [ DSP.menuConfig_Exit.currentButton.Name + buttonDirection ] ];
				DSP.moveMenuCursor( );
				Sound.Play( Sound.WAV_KeyPress1, ( PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME ) );
			}
		}
		public void MouseClick ( object sender, EventArgs e )
		{
			// Names not listed fall through with no effect; each keypad name goes to
			// processButtonPress with that same name.
			switch ( ( ( PictureBox ) sender).Name )
			{
				case "Button_Back":
					activate_BackButton( );
					break;
				case "Button_Snap":
					MENU_Base.snapButtonPressed( );
					break;
				case "Button_NavSetup01":
					activate_Setup01Button( );
					break;
				case "Button_NavSetup02":
					activate_Setup02Button( );
					break;
				case "Button_NavSetup03":
					activate_Setup03Button( );
					break;
				case "Button_NavExit":
					activate_ExitButton( );
					break;
				case "Button_NavKey1":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKey2":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKey3":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKey4":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKey5":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKey6":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKey7":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKey8":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKey9":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKey0":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKeyStar":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKeyHash":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKeyA":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKeyB":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKeyC":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKeyD":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKeyE":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKeyF":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKeyDel":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
				case "Button_NavKeyOk":
					processButtonPress( ( ( PictureBox ) sender).Name );
					break;
			}
		}
		#endregion

		#region NAV BUTTONS
		private void activate_BackButton( )
		{
			if ( DSP.currentMenu == DSP.menuConfig_Exit )
			{
				DSP.currentMenu.setBackButton( true );
				// Configuration is saved on every return to the main menu through this button,
				// before the menu switch.
				SYS_Config.save( );
				DSP.currentMenu.activateMenu( DSP.menuMain );
			}
		}

		private void activate_Setup01Button( )
		{
			if ( DSP.currentMenu == DSP.menuConfig_Exit )
			{
				updateButtonImage( "Button_NavSetup01" );
				DSP.currentMenu.activateMenu( DSP.menuConfig_Setup01 );
			}
		}
		private void activate_Setup02Button( )
		{
			if ( DSP.currentMenu == DSP.menuConfig_Exit )
			{
				updateButtonImage( "Button_NavSetup02" );
				DSP.currentMenu.activateMenu( DSP.menuConfig_Setup02 );
			}
		}
		private void activate_Setup03Button( )
		{
			if ( DSP.currentMenu == DSP.menuConfig_Exit )
			{
				updateButtonImage( "Button_NavSetup03" );
				DSP.currentMenu.activateMenu( DSP.menuConfig_Setup03 );
			}
		}
		private void activate_ExitButton( )
		{
			if ( DSP.currentMenu == DSP.menuConfig_Exit )
			{
				updateButtonImage( "Button_NavExit" );
				// Shows the pressed image, then reactivates this same menu.
				DSP.currentMenu.activateMenu( DSP.menuConfig_Exit );
			}
		}

		/// <summary>
		/// Shows the pressed image of a navigation button before its menu switch. The image name
		/// comes from imageMatrix under the button name plus Down, and the old bitmap is disposed
		/// before it is replaced. Refresh paints the button at once instead of waiting for the next
		/// paint.
		/// </summary>
		private void updateButtonImage ( string buttonName )
		{
			if ( DSP.currentMenu == DSP.menuConfig_Exit )
			{
				PictureBox actionButton = ( PictureBox ) DSP.mainForm.Controls [ DSP.currentMenu.controlMatrix [ buttonName ] ];
				actionButton.Image.Dispose( );
				actionButton.Image = SYS_Display.imageResource( DSP.currentMenu.imageMatrix [ buttonName + "Down" ] );
				actionButton.Refresh( );
				Sound.Play( Sound.WAV_KeyPress1, ( PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME ) );
			}
		}

		private void processButtonPress ( string buttonName )
		{
			if ( DSP.currentMenu == DSP.menuConfig_Exit )
			{
				// Pressing a key makes it the current button, so later arrow moves start from it.
				DSP.menuConfig_Exit.currentButton = ( PictureBox ) DSP.mainForm.Controls [ DSP.currentMenu.controlMatrix [ buttonName ] ];
				DSP.menuConfig_Exit.currentButton.Image.Dispose( );
				DSP.menuConfig_Exit.currentButton.Image = SYS_Display.imageResource( DSP.currentMenu.imageMatrix [ DSP.menuConfig_Exit.currentButton.Name + "Down" ] );
				DSP.menuConfig_Exit.currentButton.Refresh( );
				switch (DSP.menuConfig_Exit.currentButton.Name)
				{
					case "Button_NavKeyStar":
				addCharacter( "*" );
						break;
					case "Button_NavKeyHash":
						addCharacter( "#" );
						break;
					case "Button_NavKeyDel":
						// Del trims one character, then addCharacter with an empty string lays out
						// the label again and refreshes the key images without adding anything.
						if ( DSP.menuConfig_Exit.inputString.Length > 0 )
						{
							DSP.menuConfig_Exit.inputString = DSP.menuConfig_Exit.inputString.Substring( 0, DSP.menuConfig_Exit.inputString.Length - 1 );
						}
						addCharacter( "" );
						break;
					case "Button_NavKeyOk":
						// In demo mode OK exits whatever was typed; return skips the focus,
						// oldButton and sound steps after the switch.
						if ( SYS_Config.DEMO_MODE )
						{
							DSP.mainForm.ProgramExit( );
							return;
						}
						// A 6-character entry exits only if its last two characters equal today's
						// day plus month plus 8 as text. That sum lies between 10 and 51, so it
						// always has two digits; for example, day 3 of month 4 gives 15, so the
						// entry must end in 15.
						if ( DSP.menuConfig_Exit.inputString.Length == 6 )
						{
							if ( DSP.menuConfig_Exit.inputString.Substring( DSP.menuConfig_Exit.inputString.Length - 2 ) == Convert.ToString( DateTime.Now.Day + DateTime.Now.Month + 8 ) )
							{
								DSP.mainForm.ProgramExit( );
								return;
							}
						}
						else
							if ( DSP.menuConfig_Exit.inputString.Length == 14 && DSP.menuConfig_Exit.inputString.Substring( DSP.menuConfig_Exit.inputString.Length - 2 ) == Convert.ToString( DateTime.Now.Day + DateTime.Now.Month + 8 ) )
						{
							// With 14 characters and the same two-digit check, the first 12
							// characters become EDM_BluetoothAddress, and the comms channel is
							// closed and reopened with the configured method.
							SYS_Config.EDM_BluetoothAddress = DSP.menuConfig_Exit.inputString.Substring( 0, DSP.menuConfig_Exit.inputString.Length - 2 );
							COM_Comms.instance().close();
							COM_Comms.instance().open(SYS_Config.ComsMethod);
						}
						// Any OK that does not exit ends by laying out the label again and
						// refreshing the images through addCharacter with an empty string.
						addCharacter( "" );
						break;
					case "Button_NavKey1":
						// Characters 0 to 12 are the prefix Button_NavKey, so index 13 is the
						// key's own character; for example, Button_NavKey7 appends 7.
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKey2":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKey3":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKey4":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKey5":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKey6":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKey7":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKey8":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKey9":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKey0":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKeyA":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKeyB":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKeyC":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKeyD":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKeyE":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
					case "Button_NavKeyF":
						addCharacter( buttonName.Substring( 13, 1 ) );
						break;
				}
				DSP.menuConfig_Exit.currentButton.Focus( );
				// oldButton is updated only after addCharacter, so inside addCharacter it still
				// names the key pressed before this one.
				DSP.menuConfig_Exit.oldButton = DSP.menuConfig_Exit.currentButton;
				Sound.Play( Sound.WAV_KeyPress1, ( PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME ) );
			}
		}

		/// <summary>
		/// Appends a character while keeping the input within 14 characters, shrinking the label
		/// font as the input grows. The tier is chosen by the length before appending: at length 5
		/// the 16 point layout is used and the length becomes 6, and the next press uses the 10
		/// point layout. At 14 or more nothing is appended, though the timers and images are still
		/// updated.
		/// </summary>
		private void addCharacter ( string character )
		{
			if ( DSP.currentMenu == DSP.menuConfig_Exit )
			{
				// Marks the pressed key with a count of 2 in NavKeyDownTimer, indexed by the key's
				// controlMatrix value; the count is read below when choosing the previous key's
				// image.
				DSP.menuConfig_Exit.NavKeyDownTimer [ DSP.currentMenu.controlMatrix [ DSP.menuConfig_Exit.currentButton.Name ] ] = 2;
				
				Label inputLabel = ( Label ) DSP.mainForm.Controls [ DSP.currentMenu.controlMatrix [ "Label_TextExit" ] ];
				Font oldFont = inputLabel.Font;

				if ( DSP.menuConfig_Exit.inputString.Length < 6 )
				{
					// The label is hidden while its font, size and location change and is shown
					// again afterwards.
					inputLabel.Visible = false;
					inputLabel.Location = new Point( 80, 50 );
					inputLabel.Size = new Size( 220, 50 );
					inputLabel.Font = new Font( "FFX Rounded Light", 16, FontStyle.Regular );
					inputLabel.Visible = true;

					DSP.menuConfig_Exit.inputString += character;
				}
				else
					if ( DSP.menuConfig_Exit.inputString.Length < 12 )
				{
					inputLabel.Visible = false;
					inputLabel.Font = new Font( "FFX Rounded Light", 10, FontStyle.Regular );
					inputLabel.Size = new Size( 220, 36 );
					inputLabel.Location = new Point( 80, 60 );
					inputLabel.Visible = true;

					DSP.menuConfig_Exit.inputString += character;
				}
				else
					if ( DSP.menuConfig_Exit.inputString.Length < 14 )
				{
					inputLabel.Visible = false;
					inputLabel.Font = new Font( "FFX Rounded Light", 8, FontStyle.Regular );
					inputLabel.Size = new Size( 220, 30 );
					inputLabel.Location = new Point( 80, 66 );
					inputLabel.Visible = true;

					DSP.menuConfig_Exit.inputString += character;
				}
				if ( inputLabel.Font != oldFont ) oldFont.Dispose( );	// the font each key press replaces

				// The previous key keeps its Down image while its controlMatrix index is above 0
				// and inside NavKeyDownTimer with a count still above 0, or when it is the key
				// just pressed. Otherwise it returns to its Off image, and its old bitmap is
				// disposed before each replacement.
				if ( ( DSP.currentMenu.controlMatrix [ DSP.menuConfig_Exit.oldButton.Name ] > 0 && DSP.currentMenu.controlMatrix [ DSP.menuConfig_Exit.oldButton.Name ] < DSP.menuConfig_Exit.NavKeyDownTimer.Length && DSP.menuConfig_Exit.NavKeyDownTimer [ DSP.currentMenu.controlMatrix [ DSP.menuConfig_Exit.oldButton.Name ] ] > 0 ) || DSP.menuConfig_Exit.oldButton.Name== DSP.menuConfig_Exit.currentButton.Name )
				{
					DSP.menuConfig_Exit.oldButton.Image.Dispose( );
					DSP.menuConfig_Exit.oldButton.Image = SYS_Display.imageResource( DSP.currentMenu.imageMatrix [ DSP.menuConfig_Exit.oldButton.Name + "Down" ] );
				}
				else
				{
					DSP.menuConfig_Exit.oldButton.Image.Dispose( );
					DSP.menuConfig_Exit.oldButton.Image = SYS_Display.imageResource( DSP.currentMenu.imageMatrix [ DSP.menuConfig_Exit.oldButton.Name + "Off" ] );
				}
			}
		}
		#endregion
	}
}
