namespace IDataDownload
{
    //数据下载服务的远程接口：返回 gzip 压缩的数据，没有数据时返回 null
    public interface IToolCenterDataDownload
    {
        //lastday 之后的日线（32 字节 MktData 记录）
        byte[] GetLastestMktData(int stockcode, long lastday);
        //财务数据（BinaryFormatter 序列化的 float[]）
        byte[] GetLastestFinanceData(int stockcode);
    }
}
