/*
 * Plain data holder: every property is a public auto-implemented getter and setter with no
 * validation or logic.
 */
using System;
using System.Collections.Generic;

namespace TordaVia
{
    public class Leader
    {
      public string Name { get; set; }
      public String Full_Name { get; set; }
      public string City { get; set; }
      public string Avatar { get; set; }
      /// <summary>
      /// Photos and Videos start out null, so a list must be assigned before any items are added.
      /// </summary>
      public List<string> Photos { get; set; }
      public string Story { get; set; }
      public string Level { get; set; }
      public string Badge { get; set; }
      public string Profesion { get; set; }
      public List<String> Videos { get; set; }

    }
}
