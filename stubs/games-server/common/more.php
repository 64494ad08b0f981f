{
  "moreGames": [
    {
      "name": "Block Hopper",
      "id": "com.example.blockhopper",
      "image": "blockhopper",
      "url": "https://play.example/store/apps/details?id=com.example.blockhopper"
    },
    {
      "name": "Tile Runner",
      "id": "com.example.tilerunner",
      "image": "tilerunner",
      "url": "https://play.example/store/apps/details?id=com.example.tilerunner"
    },
    {
      "name": "Color Stack",
      "id": "com.example.colorstack",
      "image": "colorstack",
      "url": "https://play.example/store/apps/details?id=com.example.colorstack"
    }
  ]
}
