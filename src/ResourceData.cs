// One row of the resource table: an id and the path of its icon under Resources.
[System.Serializable]
public class ResourceData
{
    public int id;
    public string path;
}
