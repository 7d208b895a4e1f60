/// <summary>
/// Lists garage vehicles in declaration order. The values are implicit, so each name's number is
/// its position counted from zero, and inserting or moving an entry renumbers every entry after it.
/// </summary>
public enum GarageOrder
{
    Rodge_Larger, BWN_3M, Dumb_V, Leno_5_Turbo, Suki_Jeep, Bored_Transit, Mymouth_Furry, Moany_Coper,
    Pious, Clever_Car, Shelvy_Mustdang, Furore_250GOT,
    London_Taxi, Caddylick_Meatier, WV_CampVan, CMA_Racer,
    Citrus_DS, Furore_84, Pointy_Lyrebird, Curvy_Tingray,
    RoyceyRolls_Cornish, DMV_Van, Chewy_Nationwagon, Chewy_Curvy,
    Trans_PM, EStyle_Jig, Furore_Testeroasta, Linkin_Future,
    Porch_Cannaye, Bored_Deluxe, Mover_DS1, Bored_Ecoli,
    Fancia_Startos, Testa, Ostin_Martine_BD5, WV_Beadle,
    Checker_Cab, Citrus_2VC, Porch_Turbo, Hersaydes_Gullwing,
    Del_ORyan, Hamborghini_Countess, AC_Python, Flat_500,
    Robyn_Reliable, Mugatti_Veron, Rangey_Rover_Vague, Pointy_GOT,
    Rodge_Monika, Bored_Terrini, Bored_GT, IceCream_Van
}
