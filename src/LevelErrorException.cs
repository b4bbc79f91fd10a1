using System;

/// <summary>
/// 类 名: LevelErrorException.cs           </br>
/// 描 述：表示关卡错误 
/// </summary>
public class LevelErrorException : Exception
{

}
