using System;
using LANROTOR.Recordsets;

namespace LANROTOR;

public sealed class Permission
{
	/// <summary>
	/// Writing these protected internal fields directly bypasses the Changed event that the
	/// property setters raise.
	/// </summary>
	protected internal LANROTOR.PermissionType permissionType;
	
	protected internal Copyright copyright;
	public Copyright Copyright => copyright;
	
	public CreditType CopyrightType => copyright.Type;

	protected internal Guid copyrightID = Guid.Empty;
	
	protected internal string licenseName = "";
	protected internal string licenseNumber = "";
	
	#region Construct

	internal Permission()
	{
	}

	public Permission(Copyright copyright)
	{
		this.copyright = copyright;
		this.copyrightID = copyright.id;
		if (copyright.CopyrightHolder == CopyrightHolder.PublicDomain)
			this.permissionType = LANROTOR.PermissionType.Public;
	}

	#endregion
	
	/// <summary>
	/// Public and Auto count as needing no permission; every other type does.
	/// </summary>
	public bool IsRequired => this.PermissionType != LANROTOR.PermissionType.Public && this.PermissionType != LANROTOR.PermissionType.Auto;

	public bool IsObtained => this.PermissionType != LANROTOR.PermissionType.None;

	public string ToHtml() => RENVATRA.Dialogs.Html.HtmlParser.PlainTextToHtml(this.ToString());


	public override string ToString()
	{
		switch (this.PermissionType)
		{
			case LANROTOR.PermissionType.None:
				return "REPRINTED ILLEGALLY";
			case LANROTOR.PermissionType.Public:
				return "";
			case LANROTOR.PermissionType.Individual:
				return "Used by permission.";
			// Every type other than None, Public and Individual, Auto included, gets the license
			// name and number in the notice.
			default:
				return $"Used by permission: {LicenseName}, number {LicenseNumber}.";
		}
	}

	public LANROTOR.PermissionType PermissionType
	{
		get => permissionType;
		set
		{
			if (permissionType != value)
			{
				permissionType = value;
				OnChanged(EventArgs.Empty);
			}
		}
	}

	private event EventHandler _Changed;
	public event EventHandler Changed
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add
		{
			_Changed += value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			_Changed -= value;
		}
	}
	
	private void OnChanged(EventArgs e) => _Changed?.Invoke(this, e);

	public string LicenseName
	{
		get => licenseName;
		set
		{
			if (licenseName != value)
			{
				licenseName = value;
				OnChanged(EventArgs.Empty);
			}
		}
	}
	
	public string LicenseNumber
	{
		get => licenseNumber;
		set
		{
			if (licenseNumber != value)
			{
				licenseNumber = value;
				OnChanged(EventArgs.Empty);
			}
		}
	}
}
