namespace Elnebex.Lib.Objects.Functions;

public class ModelMetadata
{
    public string Id { get; set; }
    public string Family { get; set; } // ? sd1, ?
    public string Name { get; set; }
    public bool Free { get; set; }
    public string HfRepo { get; set; }
    public string VaeRepo { get; set; }
    public string VaeSubfolder { get; set; }
    public string Branch { get; set; }
    public string[] Category { get; set; } // ? male, female, illustration, photography, ...
    public string License { get; set; }
    public string[] Triggers { get; set; } // i.e. @"nvinkpunk, night gala, wind, motion blur, neon lights, dark, cinematic",
    public string Description { get; set; }
    public string[] CivitID { get; set; } // ["15063"]
    public string[] Pipelines { get; set; } // ["text2image", ...]

    /// <summary>
    /// Get the name of the original author from the HuggingFace repository information.
    /// </summary>
    public string GetAuthor()
    {
        if (GetAuthorOverrider(Id) is { } author) return author;
        return HfRepo.Split('/')[0];
    }

    /// <summary>
    /// Return the correct author name if the info is unavaiable from hugging face repository info.
    /// Return null if the library can make a good guess.
    /// Hint: CivitAI users can be found in their website or the API by querying the CivitID.
    /// </summary>
    public static string? GetAuthorOverrider(string id) => id switch
    {
        "foto_assisted_diffusion" => "author_alpha", // hf non-author instead of hfauthor
        "anything_5_0" => "author_bravo",
        "cyberrealistic_1_3" => "author_charlie", // hf multiple people
        "deliberate_2" => "author_delta",
        "dreamshaper_5" => "author_echo",
        "dreamshaper_6" => "author_echo",
        "dreamshaper_7" => "author_echo",
        "absolute_reality_1" => "author_echo",
        "absolute_reality_1_6" => "author_echo",
        "nightmareshaper" => "author_foxtrot",
        "cyberrealistic_3_1" => "author_charlie", // see 1_3
        "icbinp" => "author_golf",
        "tshirtdesignredmond_1024px" => "author_hotel",
        _ => null
    };

    /// <summary>
    /// True if this model supports all or a part of the general tasks Text2Image and Image2Image (without inpainting).
    /// </summary>
    public bool IsGeneralDiffusion() => Pipelines.Contains("text2image") || Pipelines.Contains("image2image");

    /// <summary>
    /// True if this model supports the inpainting task
    /// </summary>
    public bool IsInpaintingDiffusion() => Pipelines.Contains("inpainting");

    public override string ToString()
    {
        return $"ModelMetadata({Name})";
    }
}
