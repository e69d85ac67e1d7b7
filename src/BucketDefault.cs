/// <summary>
/// Bucket with key BUCKET_DEFAULT that registers no keys beyond the base.
/// </summary>
public class BucketDefault : BucketBase
{
    private const string BUCKET_KEY = "BUCKET_DEFAULT";
    
    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }
}
