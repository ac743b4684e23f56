// Stand-in for Square's web payments SDK (square.js from Square's CDN, browser-side billing, not rebuilt): an empty module.
// index.html's import map points the CDN addresses the checkout imports here, so no outside script is loaded.
export {};
