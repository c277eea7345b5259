/// <summary>
/// Pairs a download type with its URL and, depending on which constructor is used, a team or a
/// division definition; the definition field a constructor does not set stays null.
/// </summary>
public class DivisionKitDownloadItem
{
	public PanelDownload.DownloadType type;

	public TeamDefinition teamDefinition;

	public DivisionDefinition divisionDefinition;

	public string URL;

	public DivisionKitDownloadItem(PanelDownload.DownloadType type_, string URL_)
	{
		type = type_;
		URL = URL_;
	}

	public DivisionKitDownloadItem(PanelDownload.DownloadType type_, string URL_, TeamDefinition teamDefinition_)
	{
		type = type_;
		URL = URL_;
		teamDefinition = teamDefinition_;
	}

	public DivisionKitDownloadItem(PanelDownload.DownloadType type_, string URL_, DivisionDefinition divisionDefinition_)
	{
		type = type_;
		URL = URL_;
		divisionDefinition = divisionDefinition_;
	}
}
