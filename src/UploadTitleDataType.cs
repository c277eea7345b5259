/// <summary>
/// Whether an item definition is uploaded to the server catalog, and how.
/// </summary>
public enum UploadTitleDataType
{
	None,
	Catalog,
	CatalogAndStore
}
