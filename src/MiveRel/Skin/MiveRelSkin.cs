namespace DevExpress.UserSkins
{
    /// <summary>
    /// MiveRel 自定义皮肤标记类, 其所在程序集注册到 SkinManager
    /// </summary>
    public class MiveRelSkin
    {
    }
}
