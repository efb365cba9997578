internal sealed partial class _SmallBasicProgram
{
    /// <summary>
    /// Every field in this class is private and static, so it can be read or written only from code
    /// inside this class, including its other partial files. Each field holds one value that all
    /// that code shares for the whole run. No field has an initializer, so each starts at the
    /// default Primitive value. Primitive is the Small Basic library's value type and can be used
    /// as text, as a number or as an array.
    /// </summary>
    private static Microsoft.SmallBasic.Library.Primitive itsz;
    private static Microsoft.SmallBasic.Library.Primitive itfn;
    private static Microsoft.SmallBasic.Library.Primitive toolbar;
    private static Microsoft.SmallBasic.Library.Primitive toolbar2;
    private static Microsoft.SmallBasic.Library.Primitive back;
    private static Microsoft.SmallBasic.Library.Primitive next;
    private static Microsoft.SmallBasic.Library.Primitive ok;
    private static Microsoft.SmallBasic.Library.Primitive exit;
    private static Microsoft.SmallBasic.Library.Primitive page;
    private static Microsoft.SmallBasic.Library.Primitive relaunch;
    private static Microsoft.SmallBasic.Library.Primitive about;
    private static Microsoft.SmallBasic.Library.Primitive txtpage;
    private static Microsoft.SmallBasic.Library.Primitive locktoolbar;
    private static Microsoft.SmallBasic.Library.Primitive lbar;
    private static Microsoft.SmallBasic.Library.Primitive sizeformula;
    private static Microsoft.SmallBasic.Library.Primitive mediarect;
    private static Microsoft.SmallBasic.Library.Primitive ppbut;
    private static Microsoft.SmallBasic.Library.Primitive sbut;
    private static Microsoft.SmallBasic.Library.Primitive txtbxtim;
    private static Microsoft.SmallBasic.Library.Primitive shptim;
    private static Microsoft.SmallBasic.Library.Primitive abut;
    private static Microsoft.SmallBasic.Library.Primitive mediatoolbar;
    private static Microsoft.SmallBasic.Library.Primitive imediatoolbarc;
    private static Microsoft.SmallBasic.Library.Primitive pagenum;
    private static Microsoft.SmallBasic.Library.Primitive lpagenum;
    private static Microsoft.SmallBasic.Library.Primitive @object;
    private static Microsoft.SmallBasic.Library.Primitive debugconsole;
    private static Microsoft.SmallBasic.Library.Primitive dosplash;
    private static Microsoft.SmallBasic.Library.Primitive requestdata;
    private static Microsoft.SmallBasic.Library.Primitive datatoloadpath;
    private static Microsoft.SmallBasic.Library.Primitive enablelegacy;
    private static Microsoft.SmallBasic.Library.Primitive isfile;
    private static Microsoft.SmallBasic.Library.Primitive debugdatatmp;
    private static Microsoft.SmallBasic.Library.Primitive pagetoload;
    private static Microsoft.SmallBasic.Library.Primitive othread;
    private static Microsoft.SmallBasic.Library.Primitive toolbarshown;
    private static Microsoft.SmallBasic.Library.Primitive toolbarlocked;
    private static Microsoft.SmallBasic.Library.Primitive toolbartimeout;
    private static Microsoft.SmallBasic.Library.Primitive lmy;
    private static Microsoft.SmallBasic.Library.Primitive lmx;
    private static Microsoft.SmallBasic.Library.Primitive disablenextandback;
    private static Microsoft.SmallBasic.Library.Primitive mediaplayerstats;
    private static Microsoft.SmallBasic.Library.Primitive medialfound;
    private static Microsoft.SmallBasic.Library.Primitive clkobj;
    private static Microsoft.SmallBasic.Library.Primitive clkobjmin;
    private static Microsoft.SmallBasic.Library.Primitive clkobjmon;
    private static Microsoft.SmallBasic.Library.Primitive clkobjisph;
    private static Microsoft.SmallBasic.Library.Primitive clkobjismed;
    private static Microsoft.SmallBasic.Library.Primitive toolbarvdelay;
    private static Microsoft.SmallBasic.Library.Primitive opagealive;
    private static Microsoft.SmallBasic.Library.Primitive clkobjismi;
    private static Microsoft.SmallBasic.Library.Primitive medialoaded;
    private static Microsoft.SmallBasic.Library.Primitive loadingpage;
    private static Microsoft.SmallBasic.Library.Primitive unloadingpage;
    private static Microsoft.SmallBasic.Library.Primitive opacityrunning;
    private static Microsoft.SmallBasic.Library.Primitive purgeopacity;
    private static Microsoft.SmallBasic.Library.Primitive ethread;
    private static Microsoft.SmallBasic.Library.Primitive medbarshown;
    private static Microsoft.SmallBasic.Library.Primitive medbarowner;
    private static Microsoft.SmallBasic.Library.Primitive medbarownerm;
    private static Microsoft.SmallBasic.Library.Primitive medbarownerph;
    private static Microsoft.SmallBasic.Library.Primitive medtoolbaractive;
    private static Microsoft.SmallBasic.Library.Primitive notsetupmedtbar;
    private static Microsoft.SmallBasic.Library.Primitive cdebug;
    private static Microsoft.SmallBasic.Library.Primitive dobjarr;
    private static Microsoft.SmallBasic.Library.Primitive i;
    private static Microsoft.SmallBasic.Library.Primitive carg;
    private static Microsoft.SmallBasic.Library.Primitive cargdat;
    private static Microsoft.SmallBasic.Library.Primitive datatoloadcontents;
    private static Microsoft.SmallBasic.Library.Primitive filestoload;
    private static Microsoft.SmallBasic.Library.Primitive txtarrind;
    private static Microsoft.SmallBasic.Library.Primitive lstbuttonclk;
    private static Microsoft.SmallBasic.Library.Primitive chk;
    private static Microsoft.SmallBasic.Library.Primitive chk2;
    private static Microsoft.SmallBasic.Library.Primitive animationmove;
    private static Microsoft.SmallBasic.Library.Primitive animationtime;
    private static Microsoft.SmallBasic.Library.Primitive lwidth;
    private static Microsoft.SmallBasic.Library.Primitive lheight;
    private static Microsoft.SmallBasic.Library.Primitive cexec;
    private static Microsoft.SmallBasic.Library.Primitive cobjmedcexec;
    private static Microsoft.SmallBasic.Library.Primitive cmediaobj;
    private static Microsoft.SmallBasic.Library.Primitive clkobj2;
    private static Microsoft.SmallBasic.Library.Primitive i456;
    private static Microsoft.SmallBasic.Library.Primitive cmedobjfmi;
    private static Microsoft.SmallBasic.Library.Primitive i300;
    private static Microsoft.SmallBasic.Library.Primitive cmediaobj2;
    private static Microsoft.SmallBasic.Library.Primitive ctmpaudioreg3;
    private static Microsoft.SmallBasic.Library.Primitive i100;
    private static Microsoft.SmallBasic.Library.Primitive ctmpaudioreg2;
    private static Microsoft.SmallBasic.Library.Primitive ctmpaudioreg;
    private static Microsoft.SmallBasic.Library.Primitive cexec2;
    private static Microsoft.SmallBasic.Library.Primitive cimage;
    private static Microsoft.SmallBasic.Library.Primitive cimagep;
    private static Microsoft.SmallBasic.Library.Primitive czipp;
    private static Microsoft.SmallBasic.Library.Primitive chk3;
    private static Microsoft.SmallBasic.Library.Primitive i99899782;
    private static Microsoft.SmallBasic.Library.Primitive txt;
    private static Microsoft.SmallBasic.Library.Primitive ttlp;
    private static Microsoft.SmallBasic.Library.Primitive aper;
    private static Microsoft.SmallBasic.Library.Primitive per;
    private static Microsoft.SmallBasic.Library.Primitive img;
    private static Microsoft.SmallBasic.Library.Primitive i200;
    private static Microsoft.SmallBasic.Library.Primitive i101;
    private static Microsoft.SmallBasic.Library.Primitive i105;
    private static Microsoft.SmallBasic.Library.Primitive audiolooptid;
    private static Microsoft.SmallBasic.Library.Primitive i9989978;
    private static Microsoft.SmallBasic.Library.Primitive i100098;
    private static Microsoft.SmallBasic.Library.Primitive animationglwsw;
    private static Microsoft.SmallBasic.Library.Primitive animationtime2;
    private static Microsoft.SmallBasic.Library.Primitive animationmove2;
    private static Microsoft.SmallBasic.Library.Primitive animationglwsw2;
    private static Microsoft.SmallBasic.Library.Primitive canim;
    private static Microsoft.SmallBasic.Library.Primitive canimobj;
    private static Microsoft.SmallBasic.Library.Primitive canimdur;
    private static Microsoft.SmallBasic.Library.Primitive canimsh;
    private static Microsoft.SmallBasic.Library.Primitive canimln;
    private static Microsoft.SmallBasic.Library.Primitive ttlfilsper;
    private static Microsoft.SmallBasic.Library.Primitive i2;
    private static Microsoft.SmallBasic.Library.Primitive cline;
    private static Microsoft.SmallBasic.Library.Primitive readingargs;
    private static Microsoft.SmallBasic.Library.Primitive cmethod;
    private static Microsoft.SmallBasic.Library.Primitive argindex;
    private static Microsoft.SmallBasic.Library.Primitive method;
    private static Microsoft.SmallBasic.Library.Primitive argument;
    private static Microsoft.SmallBasic.Library.Primitive isescape;
    private static Microsoft.SmallBasic.Library.Primitive i3;
    private static Microsoft.SmallBasic.Library.Primitive sounds;
    private static Microsoft.SmallBasic.Library.Primitive media;
    private static Microsoft.SmallBasic.Library.Primitive splashimg;
    private static Microsoft.SmallBasic.Library.Primitive splaho;
    private static Microsoft.SmallBasic.Library.Primitive splaht;
    private static Microsoft.SmallBasic.Library.Primitive obrush;
    private static Microsoft.SmallBasic.Library.Primitive medialoadtout;
    private static Microsoft.SmallBasic.Library.Primitive bluecolour;
}
