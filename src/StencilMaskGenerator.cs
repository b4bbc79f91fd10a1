/// <summary>
/// Hands out single-bit stencil values from eight bits and tracks how many holders each bit has, in
/// static state shared by every caller. For counts 0 through 9 in turn, it returns the first bit
/// whose count equals that number and increments it. Example: counts 1, 0, 0… return 2. If every
/// count is 10 or more, bit 1 is returned. The overload skips one given value during the search.
/// Releasing decrements a bit's count but never below 0, unknown values are ignored, and Reset
/// zeros every count.
/// </summary>
public class StencilMaskGenerator
{
    private static int[] sMasks = { 1, 2, 4, 8, 16, 32, 64, 128 };
    private static int[] sMaskUsed = new int[sMasks.Length];

    // 优先使用使用次数最少的mask
    public static int GetStencilMask()
    {
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < sMasks.Length; j++)
            {
                if (sMaskUsed[j] == i)
                {
                    sMaskUsed[j]++;
                    return sMasks[j];
                }
            }
        }

        sMaskUsed[0]++;
        return sMasks[0];
    }

    public static int GetStencilMask(int notset)
    {
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < sMasks.Length; j++)
            {
                if (sMasks[j] != notset)
                {
                    if (sMaskUsed[j] == i)
                    {
                        sMaskUsed[j]++;
                        return sMasks[j];
                    }
                }
            }
        }
        sMaskUsed[0]++;
        return sMasks[0];
    }

    public static void ReleaseStencilMask(int mask)
    {
        for (int j = 0; j < sMasks.Length; j++)
        {
            if (sMasks[j] == mask)
            {
                sMaskUsed[j]--;
                sMaskUsed[j] = sMaskUsed[j] < 0 ? 0 : sMaskUsed[j];
                return;
            }
        }
    }

    public static void ResetStencilMasks()
    {
        for (int j = 0; j < sMasks.Length; j++)
        {
            sMaskUsed[j] = 0;
        }
    }
}
