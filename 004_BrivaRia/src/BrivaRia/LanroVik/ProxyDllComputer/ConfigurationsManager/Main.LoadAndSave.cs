/*
 * Handles loading and saving for the configuration window. On load it reads the computer config,
 * falls back to a fresh one if that fails, and makes sure it holds at least one account. The
 * save-location button lets the user pick a new file path for the selected assembly entry and
 * moves any existing file there. The account handlers add, update or remove accounts. Each handler
 * that writes calls TryReloadConfig first and stops if it returns false, then awaits config.Save,
 * records the file's save time in lastConfigSaveTime and refreshes the account list. Errors are
 * caught and shown through ShowStatus rather than thrown.
 */
using System;
using System.Windows.Forms;
using System.IO;
using BrivaRia.LanroVik.ProxyDll.BusinessLogic;
using BrivaRia.LanroVik.InstantRemoting;

namespace BrivaRia.LanroVik.ProxyDllComputer.ConfigurationsManager
{
	public partial class Main : Form
	{
		/// <summary>
		/// This is an async void event handler, so exceptions are caught inside rather than passed
		/// to the caller. isBusy stays true for the whole load, including the awaited save.
		/// </summary>
		private async void Main_Load( object sender , EventArgs e )
		{
			try
			{
				this.isBusy = true;

				try
				{
					this.config = ProxyDllComputerConfig.LoadFromFile( );
				}
				catch( Exception ex )
				{
					ShowStatus( GeneralExtensions.ExceptionMessageUserFriendly( ex ) , LogLevels.LogLevel.Error );
				}
						
				// A load failure leaves config unset, so the form goes on with an empty config
				// instead of stopping.
				if( this.config == null )
					this.config = new ProxyDllComputerConfig( );

				// An empty list gets one placeholder account with no AccountId, and it is written
				// to disk at once. The delete and save handlers treat an account without an id as
				// this placeholder.
				if(this.config.LanroVikAccountInfos.Count == 0)
				{
					this.config.AddLanroVikAccount( new ProxyDllAccountInfo( ) );
					await this.config.Save( );					
				}				

				this.lastConfigSaveTime = ProxyDllComputerConfig.GetConfigFileSaveTime( );				
				this.LoadAccountList( );
				PositionMarker( null , null );
			}
			catch( Exception ex )
			{
				this.ShowStatus( ex.ExceptionMessageUserFriendly( ) , LogLevels.LogLevel.Error );
			}
			finally
			{
				this.isBusy = false;
			}
		}

		private async void button_ConfigSave_Click( object sender , EventArgs e )
		{
			// Keeps the earlier busy state, so a click during other work does not clear isBusy
			// when this handler ends.
			var wasBusy = this.isBusy;
			this.isBusy = true;

			try
			{
				var config = this.GetSelectedAssembly( );

				using(var dialog = new SaveFileDialog())
				{
					dialog.FileName = Path.GetFileName( config.FileLocationOnOrigComputer );
					dialog.DefaultExt = ProxyDllComputerConfig.Extension;

					if(dialog.ShowDialog( ) == DialogResult.Cancel)
						return;

					this.fileLocationTextBox.Text = dialog.FileName;

					// Choosing the path already stored ends here, so nothing is moved or saved.
					if(config.FileLocation == dialog.FileName)
						return;

					// Runs before any file is touched, so a false result leaves the old file in
					// place.
					if( ! TryReloadConfig( ) )
						return;

					if( config.FileLocation != null && File.Exists( config.FileLocation ) )
					{
						var answer = MessageBox.Show( 
							"It looks like you are moving the file\r\n\r\n'" + config.FileLocation + "'\r\n\r\nto\r\n\r\n'" + dialog.FileName + "'\r\n\r\nDo you still want to move it ?"
							, "WARNING : modifications needed" 
							, MessageBoxButtons.YesNo
							, MessageBoxIcon.Warning );

						if(answer == DialogResult.No)
							return;

						try
						{
							// The copy is written before the source is deleted, so a failed write
							// leaves the source file where it was.
							var bytes = File.ReadAllBytes( config.FileLocation );
							File.WriteAllBytes( dialog.FileName , bytes );
							// The delete helper is given 2000 and 200 as arguments. The status
							// message only says the save failed; if the delete fails, the copy
							// has already been written.
							FileHelpers.FileManager.DeleteFile( config.FileLocation , 2000 , 200 );
						}
						catch(Exception ex)
						{
							this.ShowStatus( "Cannot save the file.\r\n" + ex.ExceptionMessageUserFriendly( ) , LogLevels.LogLevel.Error );
							return;
						}
					}

					// Only reached when there was no file to move, or when the copy and delete
					// both succeeded.
					config.FileLocation = dialog.FileName;
				}

				// Saves the whole config, not just the selected entry, because the new path is
				// stored in it.
				await this.config.Save( );
				this.LoadAccountList( );

				this.lastConfigSaveTime = ProxyDllComputerConfig.GetConfigFileSaveTime( );
				this.ShowStatus( "Saved" , LogLevels.LogLevel.Message );
			}
			catch( Exception ex )
			{
				this.ShowStatus( ex.ExceptionMessageUserFriendly( ) , LogLevels.LogLevel.Error );
			}
			finally
			{
				if( !wasBusy )
					this.isBusy = false;

				// Runs on every exit, including the early returns for a cancelled dialog or an
				// unchanged path.
				ServiceTasks.TaskRegistrar.RemoveFileQuietly( "ConfigSave" );
			}
		}
		private async void contextMenuStripAccount_DeleteAccount_Click( object sender , EventArgs e )
		{
			if( MessageBox.Show( "Do you want to delete the selected account ?" , "Confirmation" , MessageBoxButtons.YesNo , MessageBoxIcon.Warning ) == System.Windows.Forms.DialogResult.No )
				return;

			try
			{
				var account = this.GetSelectedAccount( );

				// An account with an id is removed from the config. The placeholder without an id
				// is kept, but its service name and assemblies are cleared.
				if(account.AccountId != null)
				{
					this.config.DeleteLanroVikAccount( account );
				}
				else
				{
					account.InstantRemotingServiceName = null;
					account.AssemblyInfos.Clear( );
				}

				if(!this.TryReloadConfig( ))
					return;

				var message = await this.config.Save( );
				this.lastConfigSaveTime = ProxyDllComputerConfig.GetConfigFileSaveTime( );

				// Cleared because the account it referred to has been removed.
				this.previousAccountId = null;
				this.LoadAccountList( );
				this.ShowStatus( $"Account has been removed successfully ({message})." , LogLevels.LogLevel.Message );
			}
			catch( Exception ex )
			{
				this.ShowStatus( ex.ExceptionMessageUserFriendly( ) , LogLevels.LogLevel.Error );
			}
			finally
			{
				ServiceTasks.TaskRegistrar.RemoveFileQuietly( "AccountDelete" );
			}
		}
		private async void SaveLanroVikAccount( object sender , EventArgs e )
		{
			try
			{
				var lanroVikAccountInfo = this.GetSelectedAccount( );

				// A service name is required for a new account (none selected) or for one with an
				// id. The placeholder without an id may leave it blank.
				if( lanroVikAccountInfo == null || lanroVikAccountInfo.AccountId != null)
				{
					if(this.computerNameTextBox.Text.Trim( ) == "")
						throw new Exception( "The Instant Remoting service name is required" );
				}

				// True only for an existing account without an id. Such an account skips the id,
				// name and key checks, and those fields are not changed.
				var isEmptyAccount = lanroVikAccountInfo != null && lanroVikAccountInfo.AccountId == null;
	
				if( !isEmptyAccount )
				{
					if(this.accountIdBox.Text.Trim( ) == "")
						throw new Exception( "The account id is required" );

					// Unlike the other fields, the name is not trimmed, so a name made only of
					// spaces passes.
					if(this.accountNameBox.Text == "")
						throw new Exception( "The account name is required" );

					if(this.apiKeyBox.Text.Trim( ) == "")
						throw new Exception( "The account API key is required" );
				}

				if(lanroVikAccountInfo == null)
				{
					// new Guid throws FormatException for text that is not a GUID, such as "abc".
					// The catch below shows it as an error status, and nothing is saved.
					var newAccount = new ProxyDllAccountInfo { AccountId = new Guid( accountIdBox.Text ) , AccountName = accountNameBox.Text , AccountApiKey = apiKeyBox.Text };
					
					newAccount.InstantRemotingServiceName = this.computerNameTextBox.Text == "" ? null : this.computerNameTextBox.Text;
					newAccount.Active = this.accountActiveCheckBox.Checked;

					lanroVikAccountInfo = newAccount;

					this.config.AddLanroVikAccount( lanroVikAccountInfo );
				}
				else
				{
					if(!isEmptyAccount)
					{
						lanroVikAccountInfo.AccountId = new Guid( this.accountIdBox.Text );
						lanroVikAccountInfo.AccountName = this.accountNameBox.Text;
						lanroVikAccountInfo.AccountApiKey = this.apiKeyBox.Text;
					}

					// An empty text box stores null rather than an empty string.
					lanroVikAccountInfo.InstantRemotingServiceName = this.computerNameTextBox.Text == "" ? null : this.computerNameTextBox.Text;
					lanroVikAccountInfo.Active = this.accountActiveCheckBox.Checked;
				}

				if( !TryReloadConfig( ) )
					return;
	
				var message = await this.config.Save( );
				this.lastConfigSaveTime = ProxyDllComputerConfig.GetConfigFileSaveTime( );
		
				// Records the id of the account just saved; this is null for the placeholder.
				this.previousAccountId = lanroVikAccountInfo.AccountId;

				this.LoadAccountList( );

				this.ShowStatus( $"Account has been saved ({message})." , LogLevels.LogLevel.Message );
				lanroVikAccountInfo = null;
			}
			catch( Exception ex )
			{
				this.ShowStatus( ex.ExceptionMessageUserFriendly( ) , LogLevels.LogLevel.Error );
			}
			finally
			{
				ServiceTasks.TaskRegistrar.RemoveFileQuietly( "AccountSave" );
			}
		}
	}
}
